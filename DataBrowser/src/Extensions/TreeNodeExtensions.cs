/*
 * Treats tree nodes as folders on disk, where a node's full path, with doubled backslashes
 * collapsed, is its directory. Names ending in ".D" or ".M", in any case, mark data and method
 * folders. The Has checks list real subdirectories and throw if the directory is missing.
 */
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace DataBrowser.Extensions
{
    public static class TreeNodeExtensions
    {
        public static string FileSystemPath(this TreeNode node)
        {
            // With the backslash separator, a root "C:\" and child "Data" give "C:\\Data", which
            // becomes "C:\Data".
            return node.FullPath.Replace("\\\\", "\\");
        }

        public static bool IsMethod(this TreeNode node)
        {
            return node.Text.EndsWith(".M", System.StringComparison.OrdinalIgnoreCase);
        }

		private static bool IsDataFile(this string path)
		{
			return path.EndsWith(".D", System.StringComparison.OrdinalIgnoreCase);
		}
		
        public static bool IsDataFile(this TreeNode node)
        {
			return IsDataFile(node.Text);
        }

		public static bool HasDataFiles(this TreeNode node)
        {
			var folders = Directory.GetDirectories(node.FileSystemPath());
            return folders.Any(IsDataFile);
		}
		
		public static bool HasNonDataFileFolders(this TreeNode node)
        {
			var folders = Directory.GetDirectories(node.FileSystemPath());
			
            return folders.Any(d => !IsDataFile(d));
		}
    }
}
