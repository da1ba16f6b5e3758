/*
 * Spawns one banner item per information entry into a UIGrid, using a pool created in Awake, and
 * shows both arrows when there is more than one entry. With exactly two entries each item is
 * spawned twice, so the list holds four items and each id appears twice. OnDestroy returns all
 * spawned items to the pool once any exist.
 */
using System.Collections.Generic;
using UnityEngine;

using Information;
using WebClient.Struct;

public class BannerListControl : MonoBehaviour
{
  //リソース.
  [SerializeField]
  private InformationBannerItem prefab_;
  //コンテナ.
  [SerializeField]
  private UIGrid container_ = null;
  //右矢印.
  [SerializeField]
  private GameObject right_arrow_;
  //左矢印.
  [SerializeField]
  private GameObject left_arrow_;

  //スポーンプール.
  private PathologicalGames.SpawnPool spawn_pool_;
  //データの数.
  private int info_data_count_;
  //作成したアイテム.
  private List<InformationBannerItem> info_banner_list_ = new List<InformationBannerItem>();

  public List<InformationBannerItem> info_banner_list
  {
    get { return info_banner_list_; }
  }

  /// <summary>
  /// アイテムの作成.
  /// </summary>
  /// <param name="in_data_list"></param>
  public void createItem(List<InformationData> in_data_list)
  {
    // Arrows are only switched on here, never off; with zero or one entry they keep the state the
    // scene gave them.
    info_data_count_ = in_data_list.Count;
    //矢印表示.
    if (info_data_count_ > 1)
    {
      this.right_arrow_.SetActive(true);
      this.left_arrow_.SetActive(true);
    }

    for (int i = 0; i < in_data_list.Count; i++)
    {
      //アイテム作成.
      Transform t = spawn_pool_.Spawn(prefab_.name);
      container_.AddChild(t);

      // Each banner is scaled to 90% in x and y; z is 0.
      t.localScale = new Vector3(0.9f, 0.9f);

      InformationBannerItem banner_item = t.GetComponent<InformationBannerItem>();
      banner_item.setTag(in_data_list[i].title);
      banner_item.setInformationData(i, in_data_list[i]);
      info_banner_list_.Add(banner_item);
    }

    //DataCountが2だった時はクローン作成.
    if (info_data_count_ == 2)
    {
      // Clones reuse indices 0 and 1 and the same data, and are added after the originals, so
      // getSelectBannerItem finds the original first.
      for (int index = 0; index < in_data_list.Count; index++)
      {
        //アイテム作成.
        Transform clone_t = spawn_pool_.Spawn(prefab_.name);
        container_.AddChild(clone_t);

        clone_t.localScale = new Vector3(0.9f, 0.9f);

        InformationBannerItem clone_banner_item = clone_t.GetComponent<InformationBannerItem>();
        clone_banner_item.setTag(in_data_list[index].title);
        clone_banner_item.setInformationData(index, in_data_list[index]);
        info_banner_list_.Add(clone_banner_item);
      }
    }
  }

  /// <summary>
  /// クローンの同期.
  /// </summary>
  /// <param name="in_information_data"></param>
  public void syncReadCloneItem(InformationData in_information_data)
  {
    // With three or more entries no clones exist and nothing is synced; with one or two, every
    // item sharing the id is marked read, covering both original and clone.
    if (this.info_data_count_ > 2)
    {
      return;
    }

    foreach (var item in info_banner_list_)
    {
      if (item.info_data.infoId == in_information_data.infoId)
      {
        item.setUnread(false);
      }
    }
  }

  /// <summary>
  /// 指定IDのアイテムを取得.
  /// </summary>
  /// <param name="in_info_id"></param>
  /// <returns></returns>
  public InformationBannerItem getSelectBannerItem(int in_info_id)
  {
    // Returns the first item with the given id, or null if none matches or the list is empty.
    foreach (var item in info_banner_list_)
    {
      if (item.info_data.infoId == in_info_id)
      {
        return item;
      }
    }

    return null;
  }

  #region Unity Method
  /// <summary>
  /// Awake.
  /// </summary>
  private void Awake()
  {
    // The pool is named after the prefab component's type name, not the prefab object's name.
    spawn_pool_ = PathologicalGames.PoolManager.Pools.Create(prefab_.GetType().Name);
    spawn_pool_.CreatePrefabPool(new PathologicalGames.PrefabPool(prefab_.transform));
  }

  /// <summary>
  /// 停止時.
  /// </summary>
  private void OnDestroy()
  {
    if (info_banner_list_.Count > 0)
    {
      spawn_pool_.DespawnAll();
    }
  }
  #endregion
}
