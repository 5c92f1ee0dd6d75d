using UnityEngine;

/// <summary>
/// OK starts the update with the client flag given at construction. Cancel does nothing, and
/// nothing here closes the window.
/// </summary>
public class UpdateResourceQuestion : IGUIEvent //是否下载新资源问询框
{
	private bool isClient;
	public UpdateResourceQuestion(bool isclient)
	{
		isClient = isclient;
	}
	public void ProcessOK()
	{
		Control.updateManager.DoUpdate(isClient, true);
	}
	public void ProcessCancel()
	{
	}
}
