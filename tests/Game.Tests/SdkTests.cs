using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game's own code on the stand-ins of the outside libraries (LeanTween, PoolManager, CRIWARE, Unity IAP).</summary>
	public class SdkTests
	{
		/// <summary>Resets the engine on the project root (its Resources/) at 10 frames a second.</summary>
		static void StartEngine()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
			{
				root = Path.GetDirectoryName(root);
			}
			EngineHost.Reset();
			EngineHost.Init(root, Path.Combine(Path.GetTempPath(), "sdk-tests-" + Path.GetRandomFileName()));
			Application.targetFrameRate = 10;
		}

		static void Steps(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineHost.Step();
			}
		}

		static void Serialize(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>The game's LeanTweenMoveLocal moves its object over the frames and calls its completion once, at the end.</summary>
		[Fact]
		public void MoveLocalWrapperMovesOverFramesThenCompletes()
		{
			StartEngine();
			GameObject arrow = new GameObject("Arrow");
			LeanTweenMoveLocal move = arrow.AddComponent<LeanTweenMoveLocal>();
			move.to = new Vector3(100f, 0f, 0f);
			move.time = 0.5f;
			int completed = 0;
			move.play(() => completed++);

			Steps(3);
			Assert.InRange(arrow.transform.localPosition.x, 10f, 90f);
			Assert.Equal(0, completed);

			Steps(5);
			Assert.Equal(100f, arrow.transform.localPosition.x);
			Assert.Equal(1, completed);
			EngineHost.Reset();
		}

		/// <summary>The game's PoolHolder hands out clones of its prefab; despawned ones are deactivated and handed out again.</summary>
		[Fact]
		public void PoolHolderReusesDespawnedItems()
		{
			StartEngine();
			GameObject prefab = new GameObject("Item");
			GameObject holder_object = new GameObject("ItemPool");
			holder_object.SetActive(false);
			PoolHolder holder = holder_object.AddComponent<PoolHolder>();
			Serialize(holder, "pool_name_", "sdk_items");
			Serialize(holder, "prefab_", prefab.transform);
			holder_object.SetActive(true);

			Transform first = holder.Spawn();
			Transform second = holder.Spawn();
			Assert.NotSame(first, second);
			Assert.Equal(2, holder.spawn_pool.Count);

			holder.DespawnAll();
			Assert.False(first.gameObject.activeSelf);
			Assert.Equal(0, holder.spawn_pool.Count);

			Transform again = holder.Spawn();
			Assert.True(again == first || again == second);
			Assert.True(again.gameObject.activeSelf);
			EngineHost.Reset();
		}

		/// <summary>A voice of the title cue sheet plays for the length its data gives, then CRIManager calls its end (the home talk stops on it).</summary>
		[Fact]
		public void VoicePlaysForItsCueLengthThenEnds()
		{
			StartEngine();
			CRIManager cri = new GameObject("CRILoader").AddComponent<CRIManager>();
			cri.Init();
			cri.LoadACB("title_voice");
			List<CriAtomEx.CueInfo> cues = cri.GetCueInfoList("title_voice");
			Assert.NotEmpty(cues);
			int frames = (int)(cues[0].length / 100);
			bool ended = false;

			CriAtomSource voice = cri.PlayVoice("title_voice", cues[0].name, () => ended = true);
			Steps(frames - 2);
			Assert.Equal(CriAtomSource.Status.Playing, voice.status);
			Assert.False(ended);

			Steps(4);
			Assert.Equal(CriAtomSource.Status.PlayEnd, voice.status);
			Assert.True(ended);
			EngineHost.Reset();
		}

		/// <summary>A BGM needs its cue sheet loaded (the battle retries until then); it plays until stopped and its callback comes after the fade.</summary>
		[Fact]
		public void BgmPlaysUntilStoppedThenCallsBackAfterTheFade()
		{
			StartEngine();
			CRIManager cri = new GameObject("CRILoader").AddComponent<CRIManager>();
			cri.Init();
			bool stopped = false;
			Assert.False(cri.PlayBGM("sdk_bgm", "battle01", () => stopped = true));

			cri.LoadACB("sdk_bgm");
			Assert.True(cri.PlayBGM("sdk_bgm", "battle01", () => stopped = true));
			Steps(20);
			Assert.False(stopped);

			cri.StopBGM(500);
			Steps(3);
			Assert.False(stopped);
			Steps(4);
			Assert.True(stopped);
			cri.UnloadACB("sdk_bgm");
			EngineHost.Reset();
		}

		/// <summary>A purchase through the game's IapService ends unpaid: the store has no purchasing, the product cannot be selected,
		/// and the service gives the reason PurchasingUnavailable, for which the shop shows its own message.</summary>
		[Fact]
		public void PurchaseThroughIapServiceEndsUnpaid()
		{
			StartEngine();
			iap.IapService service = UnityEngine.Object.Instantiate(Resources.Load<iap.IapService>("Prefabs/System/Iap/IapService"));
			List<Product> products = null;
			service.StartService(new List<string> { "kirastone_1" }, (list, is_restore) => products = list);
			Steps(2);
			Assert.NotNull(products);

			Assert.False(service.Select(products.Find(product => product.definition.id == "kirastone_1")));
			Assert.Equal(PurchaseFailureReason.PurchasingUnavailable, service.GetPurchaseFailureReason());
			EngineHost.Reset();
		}

		/// <summary>The help screen shows the help page in the web view; its home button closes the view and leaves for the home menu.</summary>
		[Fact]
		public void HelpShowsItsPageAndTheHomeButtonClosesIt()
		{
			using (GameBoot boot = new GameBoot())
			{
				Assert.True(boot.StepUntil(() => GameSystem.instance != null && GameSystem.instance.webview_window != null));
				HelpMainCtrl help = UnityEngine.Object.Instantiate(Resources.Load<HelpMainCtrl>("Scenes/Help/HelpMainCtrl"));
				WebViewObject web_view = help.GetComponentInChildren<WebViewObject>(true);
				Assert.True(boot.StepUntil(() => web_view.is_show));

				help.OnHomeButton();
				Assert.False(web_view.is_show);
				Assert.True(boot.StepUntil(() => GameSystem.instance.scene_manager.current == SceneName.HomeMenu));
			}
		}
	}
}
