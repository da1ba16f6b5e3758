/*
 * One entry in the gacha list. SetData works out which currency or ticket a draw uses, how much of
 * it the user holds, how many draws one tap makes and what they cost, then writes the label, icon
 * and banner. MainState reads the resulting public fields when the entry's events fire. The banner
 * button raises onClick, and the optional contents and reset buttons raise onContentsClick and
 * onResetClick, each passing this item.
 */
using System;
using GachaAPIData;
using UnityEngine;

namespace Gacha.UI
{
    public class ContentItem : MonoBehaviour
    {
        [SerializeField] UILabel label;
        [SerializeField] UILabel possessionCountLabel;
        /// <summary>
        /// When true, the label puts a line break before its second part.
        /// </summary>
        [SerializeField] bool labelMultilineLine;
        [SerializeField] UITexture banner;
        [SerializeField] UISprite itemImage;
        [SerializeField] UIDragScrollView dragScrollView;
        [SerializeField] UIDragScrollView dragScrollViewBanner;
        [SerializeField] UIButton contentsButton;
        [SerializeField] UIButton resetButton;
        [NonSerialized] public GachaAPIData.Gasha_Data data;
        [NonSerialized] public string useItemName = string.Empty;
        [NonSerialized] public string itemUnitName = string.Empty;
        /// <summary>
        /// True when the held tickets or currency cover one tap, as worked out in SetData.
        /// </summary>
        [NonSerialized] public bool playable;
        /// <summary>
        /// Set only for box gachas (gashaType 1) whose draws per tap exceed the items left in the
        /// box.
        /// </summary>
        [NonSerialized] public bool boxShortage;
        /// <summary>
        /// Total tickets or currency one tap spends, and playCount is the number of draws that tap
        /// makes.
        /// </summary>
        [NonSerialized] public int useItemCount;
        [NonSerialized] public int playCount;

        CachedLoaderHandle textureLoaderHandle;

        public event Action<ContentItem> onClick;
        public event Action<ContentItem> onContentsClick;
        public event Action<ContentItem> onResetClick;

        public void Initialize(UIScrollView scrollView)
        {
            dragScrollView.scrollView = scrollView;
            dragScrollViewBanner.scrollView = scrollView;
        }

        public void SetData(GachaAPIData.Gasha_Data data, GachaAPIData.Point_List_Data pointList, GachaAPIData.GashaLineup_Data lineup, AssetLoader assetLoader)
        {
            // Every derived field is reset first, so nothing carries over from an earlier call.
            this.data = data;
            playable = false;
            boxShortage = false;
            useItemName = string.Empty;
            itemUnitName = string.Empty;
            useItemCount = 0;
            playCount = 0;
            var possessionCount = 0;

            // The ticket whose id matches this gacha gives the held count, which stays 0 when none
            // is listed.
            var ticketData = pointList.ticketLists.Find(x => x.ticketId == data.gashaId);
            if (ticketData != null)
            {
                possessionCount = ticketData.ticketCount;
            }

            // Tutorial users count as holding one tutorial ticket. The branches below may still
            // replace this name.
            if (GameSystem.instance.user_parameter_.user_data_.isTutorial())
            {
                possessionCount = 1;
                useItemName = "チュートリアルガシャチケット";
                itemUnitName = "枚";
            }

            String iconFileName = null;

            // Payment type 3 is ticket-only and handled in the else branch. Other types use
            // tickets when a ticket price is set and enough are held, and the type's currency
            // otherwise.
            if (data.paymentType != 3)
            {
                var isUseTicket = data.ticket > 0 && possessionCount >= data.ticket;
                if (isUseTicket)
                {
                    // Ticket item names are keyed by gacha id and 6, so gacha 12 looks up "12_6".
                    var masterItem = GameSystem.instance.master_data_service.masterItems[data.gashaId + "_" + 6];
                    if (masterItem != null)
                    {
                        useItemName = masterItem.itemName;
                        itemUnitName = "枚";
                    }
                }
                else
                {
                    // Types 0, 1 and 2 each replace the held count with that currency's balance.
                    // Type 2 keeps the ticket count when no points entry matches the event id.
                    switch (data.paymentType)
                    {
                        case 0:
                            useItemName = "キラストーン";
                            itemUnitName = "個";
                            possessionCount = pointList.raremanadite;
                            break;
                        case 1:
                            useItemName = "フェスコイン";
                            itemUnitName = "枚";
                            possessionCount = pointList.manadite;
                            iconFileName = "gacha_icon_manadaito";
                            break;
                        case 2:
                            useItemName = "イベントポイント";
                            itemUnitName = string.Empty;
                            var eventPoints = pointList.eventPoints.Find(x => x.eventId == data.eventId);
                            if (eventPoints != null)
                            {
                                possessionCount = eventPoints.eventPoint;
                            }
                            iconFileName = "gacha_icon_eventpoint";
                            break;
                        default:
                            break;
                    }
                }

                if (isUseTicket)
                {
                    playable = true;
                }
                else
                {
                    playable = possessionCount >= data.price;
                }

                // Draw type 2 makes as many draws as the held amount covers, clamped between 1 and
                // data.count. For example, 7 tickets at 2 each with count 10 give 3 draws costing
                // 6. With 50 held and a price of 300, it still shows 1 draw costing 300 while
                // playable stays false. Other draw types always make data.count draws at the
                // single ticket cost or price.
                if (data.drawType == 2)
                {
                    if (isUseTicket)
                    {
                        playCount = Mathf.Clamp(possessionCount / data.ticket, 1, data.count);
                        useItemCount = playCount * data.ticket;
                    }
                    else
                    {
                        playCount = Mathf.Clamp(possessionCount / data.price, 1, data.count);
                        useItemCount = playCount * data.price;
                    }
                }
                else
                {
                    playCount = data.count;
                    if (isUseTicket)
                    {
                        useItemCount = data.ticket;
                    }
                    else
                    {
                        useItemCount = data.price;
                    }
                }
            }
            else
            {
                // In tutorial mode the tutorial ticket name stays instead of the master item name.
                if (!GameSystem.instance.user_parameter_.user_data_.isTutorial())
                {
                    var masterItem = GameSystem.instance.master_data_service.masterItems[data.gashaId + "_" + 6];
                    if (masterItem != null)
                    {
                        useItemName = masterItem.itemName;
                        itemUnitName = "枚";
                    }
                }

                if (data.drawType == 2)
                {
                    // Ticket-only gachas use the same clamping as draw type 2 above, measured
                    // against data.ticket.
                    playable = possessionCount >= data.ticket;
                    playCount = Mathf.Clamp(possessionCount / data.ticket, 1, data.count);
                    useItemCount = playCount * data.ticket;
                }
                else
                {
                    playable = possessionCount >= data.ticket;
                    playCount = data.count;
                    useItemCount = data.ticket;
                }
            }

            // Only payment types 1 and 2 set an icon name. Every other case hides the icon.
            if (iconFileName != null)
            {
                itemImage.spriteName = iconFileName;
                itemImage.MakePixelPerfect();
                itemImage.gameObject.SetActive(true);
            }
            else
            {
                itemImage.gameObject.SetActive(false);
            }

            // Box gachas (gashaType 1) show the held count in a separate label and flag a shortage
            // when a tap's draws exceed the summed userBoxCount of the lineup. For example, lineup
            // counts 2 and 1 with playCount 5 set boxShortage. Other gachas append the held count
            // to the main label, and only draw type 2 also shows the draw count.
            if (data.gashaType == 1)
            {
                var userBoxCount = GetUserBoxCount(lineup);
                if (playCount > userBoxCount)
                {
                    boxShortage = true;
                }
                possessionCountLabel.text = possessionCount.ToString();

                if (labelMultilineLine)
                {
                    label.text = $"「{useItemName}」\n{useItemCount}{itemUnitName}で{playCount}回引く";
                }
                else
                {
                    label.text = $"「{useItemName}」{useItemCount}{itemUnitName}で{playCount}回引く";
                }
            }
            else if (data.drawType == 2)
            {
                if (labelMultilineLine)
                {
                    label.text = $"「{useItemName}」{useItemCount}{itemUnitName}で{playCount}回引く\n(所持数{possessionCount})";
                }
                else
                {
                    label.text = $"「{useItemName}」{useItemCount}{itemUnitName}で{playCount}回引く(所持数{possessionCount})";
                }
            }
            else
            {
                if (labelMultilineLine)
                {
                    label.text = $"「{useItemName}」{useItemCount}{itemUnitName}で引く\n(所持数{possessionCount})";
                }
                else
                {
                    label.text = $"「{useItemName}」{useItemCount}{itemUnitName}で引く(所持数{possessionCount})";
                }
            }

            // Any earlier banner load is disposed before a new one starts. With no banner name, no
            // load starts and the previous texture stays.
            CancelTextureLoad();
            if (!string.IsNullOrEmpty(data.banner1))
            {
                textureLoaderHandle = assetLoader.texture.Load(data.banner1, LoadTextureCallback);
            }
        }

        int GetUserBoxCount(GachaAPIData.GashaLineup_Data lineup)
        {
            int count = 0;
            foreach (var item in lineup.objects)
            {
                count += item.userBoxCount;
            }
            return count;
        }
        
        void LoadTextureCallback(Texture texture)
        {
            banner.mainTexture = texture;
            banner.MakePixelPerfect();
        }

        void CancelTextureLoad()
        {
            if (textureLoaderHandle != null)
            {
                textureLoaderHandle.Dispose();
                textureLoaderHandle = null;
            }
        }

        /// <summary>
        /// The banner must carry a UIButton, while the contents and reset buttons are optional.
        /// </summary>
        void Start()
        {
            EventDelegate.Add(banner.GetComponent<UIButton>().onClick, OnClick);
            if (contentsButton != null)
            {
                EventDelegate.Add(contentsButton.onClick, OnContentsClick);
            }
            if (resetButton != null)
            {
                EventDelegate.Add(resetButton.onClick, OnResetClick);
            }
        }

        /// <summary>
        /// Releases the banner load handle if one is still held.
        /// </summary>
        void OnDestroy()
        {
            CancelTextureLoad();
        }

        void OnClick()
        {
            if (onClick != null)
            {
                onClick(this);
            }
        }

        void OnContentsClick()
        {
            if (onContentsClick != null)
            {
                onContentsClick(this);
            }
        }

        void OnResetClick()
        {
            if (onResetClick != null)
            {
                onResetClick(this);
            }
        }
    }
}
