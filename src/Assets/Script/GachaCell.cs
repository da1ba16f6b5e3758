/*
 * Sets up one gacha banner cell: its banner textures, scroll and drag targets, cost icon and
 * draw-button label, and works out what a draw costs. Each *Setting method returns a
 * GachaBase.DrawGachaData with useItemNum and isPlayGacha, and the variable and ticket forms also
 * set drawNums. Each one writes the label text that matches its result, and the caller picks the
 * method that fits the kind of cost. BannerChange and ButtonEventSetting wire up the visuals and
 * the tap callback.
 */
using UnityEngine;

public class GachaCell : MonoBehaviour
{
    [SerializeField]
    UILabel label;
    [SerializeField]
    UITexture banner;
    [SerializeField]
    UITexture bannerDetail;
    [SerializeField]
    UIScrollView bannerScroll;
    [SerializeField]
    UISprite itemImage;
    [SerializeField]
    UIWrapContent wrap;
    [SerializeField]
    UIDragScrollView dragTarget;
    [SerializeField]
    UIDragScrollView subDragTarget;
    public int cellId;
    public GachaBase.DrawGachaData GachaSetting(int price, int userHaveItemNum, string useItem, int type, int ticket = 0, string ticketName = "")
    {
        GachaBase.DrawGachaData tmp = new GachaBase.DrawGachaData();
        tmp.useItemNum = 0;
        tmp.isPlayGacha = false;

        // Types 1 and 2 choose a cost icon sprite, any other type up to 3 keeps the current
        // sprite, and types above 3 hide the icon; VariableGachaSetting repeats this rule.
        if(type <= 3 && itemImage != null)
        {
            if (type == 1)
                itemImage.spriteName = "gacha_icon_manadaito";
            else if (type == 2)
            {
                itemImage.spriteName = "gacha_icon_eventpoint";
                itemImage.MakePixelPerfect();
            }
        }
        else if (itemImage != null)
        {
            itemImage.gameObject.SetActive(false);
        }


        // A held ticket overrides the currency cost: one ticket per draw and the draw is always
        // allowed, with the item name read from masterItems under a key built from ticketName.
        if (ticket != 0)
        {
            var itemData = GameSystem.instance.master_data_service.masterItems[ticketName + "_" + 6];
            tmp.useItemNum = 1;
            tmp.isPlayGacha = true;
            label.text = "「" + itemData.itemName + "」で引く\n(所持数" + ticket + ")";
        }
        else
        {
            var usePrice = price;
            tmp.useItemNum = price;
            // E.g. price 300 with 250 held leaves isPlayGacha false, but useItemNum is still 300
            // and the label shows the full price.
            if (usePrice <= userHaveItemNum)
            {
                tmp.isPlayGacha = true;
            }
            label.text = "「" + useItem + "」" + usePrice + "個で引く";
        }
        return tmp;
    }

    public void ButtonEventSetting(EventDelegate tapEvent)
    {
        // The banner and its detail image both get the same tap event, added to each one's onClick
        // list.
        banner.GetComponent<UIButton>().onClick.Add(tapEvent);
        bannerDetail.GetComponent<UIButton>().onClick.Add(tapEvent);
    }


    public GachaBase.DrawGachaData VariableGachaSetting(string useItemName, int itemPrice, int userItemNum, int maxDraw, int type, int ticket = 0, string ticketName = "")
    {
        if (type <= 3 && itemImage != null)
        {
            if (type == 1)
                itemImage.spriteName = "gacha_icon_manadaito";
            else if (type == 2)
            {
                itemImage.spriteName = "gacha_icon_eventpoint";
                itemImage.MakePixelPerfect();
            }
        }
        else if (itemImage != null)
        {
            itemImage.gameObject.SetActive(false);
        }


        GachaBase.DrawGachaData tmp = new GachaBase.DrawGachaData();
        var drawNums = 0;
        if(ticket != 0)
        {
            var itemData = GameSystem.instance.master_data_service.masterItems[ticketName + "_" + 6];
            drawNums = ticket;

            // Ticket path: the draw count is the held count capped at maxDraw, e.g. 15 held with
            // maxDraw 10 gives 10 draws using 10.
            if (userItemNum > maxDraw)
            {
                userItemNum = maxDraw;
            }
            tmp.drawNums = userItemNum;
  
            tmp.isPlayGacha = true;
            tmp.useItemNum = userItemNum;
            label.text = "「" + itemData.itemName + "」で" + userItemNum + "回引く\n(所持数" + ticket + ")";
        }
        else
        {
            // Integer division, so itemPrice must be non-zero. E.g. 1050 held, price 300, maxDraw
            // 10: count 3, useItem 900, drawNums 3.
            var count = userItemNum / itemPrice;
            if (maxDraw < count)
                count = maxDraw;
            var useItem = count * itemPrice;
            drawNums = useItem;

            tmp.useItemNum = useItem;
            tmp.isPlayGacha = true;
            tmp.drawNums = count;
            // Not enough for a single draw: the result keeps useItemNum 0 and drawNums 0, but the
            // label switches to the one-draw price, e.g. 300 for 1 draw.
            if (useItem == 0)
            {
                tmp.isPlayGacha = false;
                useItem = itemPrice;
                count = 1;
            }
            label.text = "「" + useItemName + "」" + useItem + "で" + count + "回引く\n(" + useItemName + ":" + userItemNum + ")";
        }
        return tmp;
    }

    public GachaBase.DrawGachaData TicketGachaSetting(string useItemName, int itemPrice, int usePrice)
    {
        GachaBase.DrawGachaData tmp = new GachaBase.DrawGachaData();
        tmp.isPlayGacha = false;
        tmp.useItemNum = 0;

        var count = 1;
        // Draws as many times as the tickets allow, with no cap, e.g. price 10 and 35 held gives 3
        // draws using 30; when short or when the price is 0, count stays 1, so the label shows the
        // single-draw price while the draw stays disabled.
        if (usePrice >= itemPrice && itemPrice > 0)
        {
            count = usePrice / itemPrice;
            tmp.useItemNum = itemPrice * count;
            tmp.isPlayGacha = true;
            tmp.drawNums = count;
        }
        if (itemImage != null)
        {
            itemImage.gameObject.SetActive(false);
        }
        label.text = "「" + useItemName + "」" + (itemPrice * count) + "枚で" + count + "回引く\n(所持数" + usePrice + ")";
        return tmp;
    }

    public GachaBase.DrawGachaData TicketGachaFixingSetting(string useItemName, int itemPrice, int usePrice)
    {
        GachaBase.DrawGachaData tmp = new GachaBase.DrawGachaData();
        tmp.isPlayGacha = false;
        tmp.useItemNum = 0;

        // Always a single draw; having enough tickets only switches isPlayGacha on.
        if (usePrice >= itemPrice)
        {
            tmp.useItemNum = itemPrice;
            tmp.isPlayGacha = true;
        }
        if (itemImage != null)
        {
            itemImage.gameObject.SetActive(false);
        }
        label.text = "「" + useItemName + "」" + itemPrice + "枚で1回引く\n(所持数" + usePrice + ")";
        return tmp;
    }

    public void BannerChange( UIScrollView view, Texture bannerTexrure, Texture detailTexture = null)
    {
        banner.mainTexture = bannerTexrure;
        banner.MakePixelPerfect();
        dragTarget.scrollView = view;

        // A detail texture turns on the wrap, the centering and the inner scroll so the banner and
        // its detail can be swiped between; without one only bannerScroll is disabled, and the
        // wrap and centering keep whatever state they had.
        if (detailTexture != null)
        {
            wrap.GetComponent<UICenterOnChild>().enabled = true;
            wrap.enabled = true;
            bannerScroll.enabled = true;

            bannerDetail.mainTexture = detailTexture;
            bannerDetail.MakePixelPerfect();
            subDragTarget.scrollView = view;
        }
        else
        {
            bannerScroll.enabled = false;
        }
    }
}
