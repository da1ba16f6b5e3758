/*
 * Base for duel opponent selection screens. Rows set the shared isTargetSelecet lock, and
 * SetBackKey releases it. Awake creates one hidden confirmation popup under this object.
 * LackPointPopupOpen opens the BP item window with param. The remaining hooks are empty until a
 * subclass overrides them.
 */
using Common;
using UnityEngine;

public class DuelPlayerSelectBase : MonoBehaviour
{
    [SerializeField]
    protected GameObject enemy_cell_prefabs;
    [SerializeField]
    protected AssistanceScrollView pool_scroll_view;
    [SerializeField]
    protected MenuUIBase[] menu_base;
    [SerializeField]
    protected OpponentConfirmationPopup popup_prefab;
    protected OpponentConfirmationPopup popup;
    protected DuelFestaSettingParameter param;

    public bool isTargetSelecet { get; set; }
    public virtual void OnOpponentConfirmation(OpponentInfo enemy){}
    public virtual void OnBattle(int target_id) { }
    public virtual void AllButtonEnabledChange(bool enabled) { }
    /// <summary>
    /// Both the use event and the close callback call SetBackKey, so the selection lock is released
    /// whichever way the window ends.
    /// </summary>
    public virtual void LackPointPopupOpen()
    {
        GameSystem.instance.item_consum_window.UseEvent = () => SetBackKey();
        GameSystem.instance.item_consum_window.Show(ItemConsumWindow.ItemType.BP,param, () =>
        {
            SetBackKey();
        });
    }

    public virtual void SetBackKey()
    {
        isTargetSelecet = false;
    }

    protected bool isCompleate;

    protected virtual void Completed()
    {
        isCompleate = true;
    }

    protected virtual void Awake()
    {
        isCompleate = false;
        // The popup is instantiated only once and kept inactive until a subclass opens it.
        if(null == popup)
        {
            popup = Instantiate(popup_prefab);
            var inst_tran = popup.transform;
            inst_tran.SetParent(transform, false);
            inst_tran.localPosition = Vector3.zero;
            inst_tran.localScale = Vector3.one;
            inst_tran.gameObject.SetActive(false);
        }
    }

    public int DuelType { get; protected set; }
}
