/*
 * Runs the game's title-home web request end to end against a local GameServer.Server started for
 * each test. The constructor finds the repository root, makes a fresh persistent directory, starts
 * the server, saves WebConfig.SERVER_PATH, then resets and initializes EngineHost and GameSystem
 * with a fixed UUID. Each test points SERVER_PATH at the server, registers handlers that capture
 * their argument, and steps the engine until one fires. Dispose restores SERVER_PATH, resets the
 * engine, stops the server and deletes the directory.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using WebClient;
using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The web client: a request of the game goes through APIManager and HttpRequestManager to the server stand-in on 127.0.0.1.
	/// </summary>
	public class WebTests : IDisposable
	{
		private readonly string root_;
		private readonly string persistent_;
		private readonly string server_path_;
		private readonly GameServer.Server server_;

		public WebTests()
		{
			root_ = AppContext.BaseDirectory;
			// Walks up from the build output until a directory holds Game.slnx.
			while (!File.Exists(Path.Combine(root_, "Game.slnx")))
			{
				root_ = Path.GetDirectoryName(root_);
			}
			persistent_ = Path.Combine(Path.GetTempPath(), "web-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(persistent_);
			server_ = new GameServer.Server(Path.Combine(root_, "stubs", "GameServer", "data"));
			server_.Start();
			// Kept so Dispose can restore this shared setting after a test overwrites it.
			server_path_ = WebConfig.SERVER_PATH;

			EngineHost.Reset();
			EngineHost.Init(root_, persistent_);
			GameSystem.Initialize();
			GameSystem.instance.SetUUID("00000000-0000-0000-0000-000000000001");
			EngineHost.Step();
		}

		public void Dispose()
		{
			WebConfig.SERVER_PATH = server_path_;
			EngineHost.Reset();
			server_.Dispose();
			Directory.Delete(persistent_, true);
		}

		private static void StepUntil(Func<bool> done)
		{
			// Steps the engine so queued web work and callbacks run, for about 20 seconds at most;
			// on timeout it returns quietly and the asserts that follow fail.
			DateTime limit = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < limit)
			{
				EngineHost.Step();
				System.Threading.Thread.Sleep(5);
			}
		}

		[Fact]
		public void TitleHomeReachesTheServerAndItsSuccessHandlerGetsTheDecodedResponse()
		{
			WebConfig.SERVER_PATH = server_.Url;
			titleHomeRespons response = null;
			ErrorClass error = null;
			titleHomeAPI api = new titleHomeAPI();
			api.success_handler = r => response = r;
			api.failure_handler = e => error = e;

			api.Request();
			StepUntil(() => response != null || error != null);

			Assert.Null(error);
			Assert.Equal(new[] { 1, 2 }, response.userChara.Select(c => c.characterId));
			Assert.Equal(201, response.userChara[1].costumeId);
			Assert.Equal("2", response.greeting[1].characterId);
			Assert.Equal(2, response.popupData.Count);
			// Single fails unless exactly one request reached this path.
			GameServer.Request seen = server_.Requests.Single(r => r.Path == "api/title/home");
			Assert.Equal("GET", seen.Method);
			Assert.Equal("00000000-0000-0000-0000-000000000001", seen.Headers["uuid"]);
			Assert.Equal(GameSystem.instance.httpHeaderVersion, seen.Headers["version"]);
			Assert.True(seen.Headers.ContainsKey("User-Agent2"));
		}

		[Fact]
		public void APathTheServerDoesNotKnowReachesTheFailureHandlerWithTheErrorCode()
		{
			// The request path becomes unknown/api/title/home, which the server rejects with 404.
			WebConfig.SERVER_PATH = server_.Url + "unknown/";
			titleHomeRespons response = null;
			ErrorClass error = null;
			titleHomeAPI api = new titleHomeAPI();
			api.success_handler = r => response = r;
			api.failure_handler = e => error = e;

			api.Request();
			StepUntil(() => response != null || error != null);

			Assert.Null(response);
			Assert.Equal(404, error.code);
			Assert.Contains("unknown/api/title/home", error.message);
		}
	}
}
