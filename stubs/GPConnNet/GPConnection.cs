// Stand-in for Microsoft Dynamics GP's connection library GPConnNet (Microsoft.Dexterity.GPConnection), which is not
// to be had here. The real library opens the SqlConnection to GP's SQL Server for an application that registered with
// a valid key. The engine holds only a placeholder registration key, so this stand-in, as a licence check, never
// reports a successful login: ReturnCode never carries the login bit. Only the members that the engine calls.
using System.Data.SqlClient;

namespace Microsoft.Dexterity
{
	public class GPConnection
	{
		const int RegistrationRefused = 2;	// bit 1 (login succeeded) is never set

		public int ReturnCode { get; private set; }

		public static void Startup()
		{
		}

		public static void Shutdown()
		{
		}

		public void Init(string applicationName, string registrationKey)
		{
			ReturnCode = RegistrationRefused;	// no registration key is valid here
		}

		public void Connect(SqlConnection connection, string dataSource, string userName, string password)
		{
			ReturnCode = RegistrationRefused;
		}
	}
}
