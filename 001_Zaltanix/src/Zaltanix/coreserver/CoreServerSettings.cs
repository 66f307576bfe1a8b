using System;

namespace zaltanix.coreserver
{
	/// <summary>
	/// Where the game server is and the session it gave at login. The server is on this machine (127.0.0.1), at the
	/// port of the ZALTANIX_SERVER_PORT environment variable, or 7750.
	/// </summary>
	public class CoreServerSettings
	{
		public const string SERVER_PORT_VARIABLE = "ZALTANIX_SERVER_PORT";
		public const int DEFAULT_SERVER_PORT = 7750;

		public string session = string.Empty;

		public bool AvoidSocialLinking;

		public string serverHost = "127.0.0.1";

		public int serverPort = ServerPort();

		public string GetCommandUrl(string command)
		{
			return "http://" + serverHost + ":" + serverPort + "/" + command.TrimStart('/');
		}

		public static int ServerPort()
		{
			int port;
			if (int.TryParse(Environment.GetEnvironmentVariable(SERVER_PORT_VARIABLE), out port) && port > 0)
			{
				return port;
			}
			return DEFAULT_SERVER_PORT;
		}
	}
}
