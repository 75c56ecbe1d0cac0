/*
 * Editor helper, active even in edit mode, that writes sample XML files when an inspector flag is
 * ticked. One file is a main server config pointing to gameservers.txt, and the other is a server
 * list with a single local FFA entry.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DOAgarMenuTest : MonoBehaviour {
	public bool saveparameters;
	public bool savecnfg;

	private void Update() {
		// Each flag is cleared before saving, so one tick writes exactly once.
		if(savecnfg) {
			savecnfg = false;
			SaveConfig();
		}

		if(saveparameters) {
			saveparameters = false;
			SaveParameters();
		}
	}

	private void SaveConfig() {
		DOAgarMainServerConfig config = new DOAgarMainServerConfig();
		config.serversFile = "gameservers.txt";
		Gartera.Yxml.SaveXml<DOAgarMainServerConfig>("config.txt", config);
	}

	private void SaveParameters() {
		DOAgarGameServerParametersList list = new DOAgarGameServerParametersList();
		DOAgarGameServerParameters server = new DOAgarGameServerParameters();
		server.ip = "localhost";
		server.name = "gameserver1";
		server.port = 54321;
		server.type = DOAgarGameServerParameters.Type.FFA;
		list.list.Add(server);
		Gartera.Yxml.SaveXml<DOAgarGameServerParametersList>("gameservers.txt", list);
	}
}
