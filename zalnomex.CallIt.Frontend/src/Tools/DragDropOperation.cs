using System.Windows;

namespace zalnomex.CallIt.Frontend.Tools
{
	/// <summary>
	/// Controlls a drag and drop operation
	/// </summary>
	public class DragDropOperation
	{
	    /// <summary>
	    /// Payload can be set only through this constructor and cannot be replaced later.
	    /// </summary>
	    public DragDropOperation(object payload)
	    {
	        Payload = payload;
	    }

	    /// <summary>
		/// Describes the drop position
		/// </summary>
		public DropPosition DropPosition { get; set; }

		/// <summary>
		/// The items beeing dragged
		/// </summary>
		public object Payload { get; private set; }
	}
}
