/*
 * At game start, shows the configured message box, but only in a sandbox setup.
 */
using UnityEngine;

public class SandboxStartMessage : GameStartBehaviour
{
	[SerializeField]
	private InformationBoxContent message;

	protected override void OnGameStart()
	{
		if (MonoSingleton<Game>.Instance.Setup.SetupType == GameSetupType.Sandbox)
		{
			MonoSingleton<Game>.Instance.ShowMessage(message, null);
		}
	}
}
