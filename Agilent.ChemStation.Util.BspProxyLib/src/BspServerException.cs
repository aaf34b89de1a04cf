/*
 * Exception pairing a message with a short error code, which it keeps as a BspTypes.ErrorCode.
 */
using System;
namespace Agilent.ChemStation.Util.BspProxyLib
{
[Serializable]
public class BspServerException : System.ApplicationException
{
	#region Instance fields

	private BspProxyLib.BspTypes.ErrorCode m_internalErrorCode; 

	#endregion

	#region Constructors
	public BspServerException(string name, short errorCode):base(name)
	{

		// The cast keeps any short value, even one with no named ErrorCode member.
		m_internalErrorCode = (BspTypes.ErrorCode) errorCode;
	}
	#endregion
}
}
