/*
 * Read-only description of an add-on command: key, command GUID, priority, normal and pressed
 * icons, and three behavior flags.
 */
using System;
using System.Windows.Media;

namespace Oblerio.DRAVABEX.Shared.Controls.Commands.AddOn
{
	public interface IAddOnCommandInfo
	{
		string AddOnKey { get; }

		Guid CodesysCommandId { get; }

		int Priority { get; }

		ImageSource IconResource { get; }

		ImageSource IconResourcePressed { get; }

		bool RequestRefreshOnRibbon { get; }

		bool RequireSaveBeforeExecute { get; }

		bool SupportOnlineOperation { get; }
	}
}
