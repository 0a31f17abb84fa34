// Stand-in for the DatabaseControl asset's login web service: the accounts are the file accounts.txt
// beside it, one "user password" a line.
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace DatabaseControl
{
	public static class DCF
	{
		// Waits a frame, as for the web service, and yields its answer last: "Success", "UserError" for
		// no such user, "PassError" for a wrong password.
		public static IEnumerator Login(string username, string password)
		{
			yield return null;
			string[] account = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "stubs", "accounts.txt"))
				.Select(l => l.Split(' ')).FirstOrDefault(a => a.Length == 2 && a[0] == username);
			yield return account == null ? "UserError" : account[1] == password ? "Success" : "PassError";
		}
	}
}
