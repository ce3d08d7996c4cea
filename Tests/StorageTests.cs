/*
 * Runs two server processes one after the other on one root folder seeded with a role document.
 * The second process must see the command result and the admin alias that the first one wrote.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ETModel;
using Xunit;

namespace Tests
{
	public class StorageTests
	{
		private static void Stop(Process process)
		{
			Process.Start("kill", $"-INT {process.Id}").WaitForExit();
			// Drains the redirected output until the process closes it, then requires it to exit
			// within ten seconds.
			process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(10000));
		}

		[Fact]
		public void WhatAProcessSaved_IsFoundByTheNextOnTheSameFolder()
		{
			string root = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(root, "Data", "Role"));
			File.WriteAllText(Path.Combine(root, "Data", "Role", "RoleDocument.json"), "[{ \"_id\": 4242, \"Account\": \"keeper\", \"Data\": { \"bag\": { \"1052\": 100 } } }]");
			const string login = "127.0.0.1:10901", admin = "http://127.0.0.1:8980/admin/";

			using (Process process = TestServer.StartProcess(out List<string> _, root))
			{
				(TestClient client, G2C_EnterGame entered) = LoginTests.Enter("keeper", false, login);
				using (client)
				{
					Assert.Equal(100, DData.FromProtoBytes(entered.Data).QueryData("bag").QueryInt("1052"));
					Assert.Equal(0, LoginTests.Command(client, 8980, new DData("id", 1)).QueryInt("code"));
				}
				// The alias is set through the admin HTTP API on port 8980, the port StartProcess
				// moves HTTP to.
				Assert.Equal(0, AdminTests.Get(admin + "api/addDistAlias?distId=1&alias=Kept", AdminTests.Token(admin)).QueryInt("code"));
				Stop(process);
			}

			using (Process process = TestServer.StartProcess(out List<string> _, root))
			{
				(TestClient client, G2C_EnterGame entered) = LoginTests.Enter("keeper", false, login);
				using (client)
				{
					Role role = new Role(4242, "keeper", DData.FromProtoBytes(entered.Data));
					// The first run started with 100 of item 1052, so seeing 90 and talent level 1
					// here shows that what command 8980 changed was kept on disk.
					Assert.Equal((90, 1), (role.Bag.GetNum(1052), role.EngineTalentInfo.GetLevel(1)));
					Assert.Equal("Kept", client.WaitPush(522).QueryData("alias").QueryString("1"));
				}
				Stop(process);
			}
		}
	}
}
