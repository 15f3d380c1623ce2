/*
 * An exception type that adds nothing to System.Exception except a constructor taking the message.
 */
namespace Zentevo.Tools.PDA.Licensing
{
	public class LicensingException : System.Exception
	{
		public LicensingException(string message) : base(message)
		{
		}
	}
}
