/*
 * Lists the two kinds of Outlook explorer interface: ribbon or command bar.
 */
namespace zalnomex.CallIt.Outlook
{
	public enum ExplorerUserInterfaceType
	{
		Ribbon, 
		CommandBar
	}
}
