using WebClient.API;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Master data: the title's download (the master list, then each table's pages, their stringData joined, then SetMaster) fills
	/// the tables from the server stand-in and keeps them, so that the next MasterDataService.Init reads them from the cache.
	/// </summary>
	public class MasterDataTests
	{
		[Fact]
		public void DownloadFillsTheTablesAndTheNextInitReadsTheCache()
		{
			using (GameBoot boot = new GameBoot())
			{
				Assert.True(boot.StepUntil(() => GameSystem.instance != null && GameSystem.instance.master_data_service != null));
				MasterDataService service = GameSystem.instance.master_data_service;
				Assert.False(service.is_cache);

				// TitleGetMasterListState: with no cache it asks for version 0, the whole list
				titleMasterListRespons list = null;
				titleMasterListAPI list_api = new titleMasterListAPI();
				list_api.success_handler = r => list = r;
				list_api.Request("0");
				Assert.True(boot.StepUntil(() => list != null));
				Assert.Contains("masterCharacter", list.masterData);

				// TitleGetMasterDataStateBase: page after page until maxPage, then SetMaster with the joined stringData
				foreach (string name in list.masterData)
				{
					string json = string.Empty;
					for (int page = 0; ; page++)
					{
						titleMasterResponse response = null;
						titleMasterAPI api = new titleMasterAPI();
						api.success_handler = r => response = r;
						api.Request(name, page.ToString());
						Assert.True(boot.StepUntil(() => response != null), name);
						json += response.masterData.stringData;
						if (response.masterData.page >= response.masterData.maxPage - 1)
						{
							break;
						}
					}
					service.SetMaster(name, json);
				}

				// the character table comes in two pages: a character from each
				Assert.Contains(boot.Server.Requests, r => r.Path == "api/title/master/masterCharacter/1");
				Assert.Equal("ユリス", service.masterCharacters[1].characterFirstName);
				Assert.Equal("紗夜", service.masterCharacters[2].characterFirstName);
				// a missing key answers null, as the callers check
				Assert.Null(service.masterRewards[99]);

				// the next start
				service.Init();
				Assert.True(service.is_cache);
				Assert.Equal("紗夜", service.masterCharacters[2].characterFirstName);
				Assert.Equal("星導館制服", service.masterCharacterCostumes[201].costumeName);
				Assert.Equal(2, service.masterRewards[2].Count);
			}
		}
	}
}
