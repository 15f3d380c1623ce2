namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// The orders of the file list (View > Sort); None is the order the file system gives.
	/// </summary>
	public enum SortModeEnum
	{
		None,
		File,
		Size,
		DateModified,
		Attributes
	}
}
