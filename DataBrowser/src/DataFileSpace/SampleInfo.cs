/*
 * Parses bare key=value text by putting a [SampleInfo] header in front, so SharpConfig reads it as
 * one section.
 */
using SharpConfig;

namespace DataBrowser.DataFileSpace
{
    public class SampleInfo
    {
        public SampleInfo(string contents)
        {
            if (null != contents && !contents.Contains("=")) return;
            var cfg = Configuration.LoadFromString("[SampleInfo]\r\n" + contents);
            var section = cfg["SampleInfo"];
        }
    }
}
