namespace Zentevo.Tools
{
	/// <summary>
	/// Runs the setup function that a form hands it.
	/// </summary>
	public class InitializeTool
	{
		public delegate void InitalizeFunction();

		public InitializeTool(InitalizeFunction function)
		{
			function();
		}
	}
}
