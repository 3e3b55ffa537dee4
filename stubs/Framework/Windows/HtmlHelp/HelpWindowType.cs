// Stand-in for the host application's framework: help window kinds. Plain in-memory replacement, not the real host.
namespace Syrofen.Framework.Windows.Forms.Support.HtmlHelp
{
	public enum HelpWindowType
	{
		Topic,
		LargePopup
	}
}
