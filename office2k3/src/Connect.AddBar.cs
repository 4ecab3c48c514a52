/*
 * Builds a command bar at the top of the Office window with four icon-and-caption buttons for
 * save, open, share and settings, each hooked to its click handler; AddButton makes one button,
 * its icon taken from getImage by index.
 */
using Microsoft.Office.Core;

namespace office2k3
{
    public partial class Connect
	{
		public void AddBar()
		{
			// A bar left from an earlier run is removed first, so only one bar carries the buttons.
			DeleteBar();
			CommandBar CommBar = getCommandBars().Add("和彩云", MsoBarPosition.msoBarTop, System.Reflection.Missing.Value, true);

			// Buttons stay in fields so their COM wrappers remain referenced; held only in locals
			// they could be collected and Click would stop firing.
			btnSave = AddButton(CommBar, "保存", 1);
			btnSave.Click += new _CommandBarButtonEvents_ClickEventHandler(btnSave_Click);
			btnOpen = AddButton(CommBar, "打开", 2);
			btnOpen.Click += new _CommandBarButtonEvents_ClickEventHandler(btnOpen_Click);
			btnShare = AddButton(CommBar, "分享", 3);
			btnShare.Click += new _CommandBarButtonEvents_ClickEventHandler(btnShare_Click);
			btnConfig = AddButton(CommBar, "设置", 4);
			btnConfig.Click += new _CommandBarButtonEvents_ClickEventHandler(btnConfig_Click);

			CommBar.Visible = true;
		}

		private CommandBarButton AddButton(CommandBar CommBar, string caption, int image)
		{
			object missing = System.Reflection.Missing.Value;
			CommandBarButton button = (CommandBarButton)CommBar.Controls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
			button.Caption = caption;
			button.Style = MsoButtonStyle.msoButtonIconAndCaption;
			button.Picture = getImage(image);
			return button;
		}
	}
}
