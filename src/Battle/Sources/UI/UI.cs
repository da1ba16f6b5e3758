/*
 * Builds and drives the battle screen's UI layer. Initialize must run first. It creates two party
 * views and two object pools, one for damage numbers and one for buffer icon animations, and it
 * wires touch handlers onto the skip, replay and next buttons, which start hidden. Battle code
 * then pushes data in through SetData, sends elapsed time through Update(float), and reaches
 * per-character widgets through GetParty and GetCharacter, which index the views by the battle
 * party's index. Button presses come out as the on_skip, on_replay and on_next events. The turn
 * indicator runs on the injected coroutine updater, which also hides it again after a set time.
 */
using UnityEngine;
using System;

namespace Battle.UI
{

public class UI : MonoBehaviour
{
    [SerializeField] private UIWidget widget_;
    [SerializeField] private GameObject party_prefab_;
    /// <summary>
    /// The two party views built by CreateParty, indexed by Battle.Party.index. This is null until
    /// Initialize runs.
    /// </summary>
    Party[] ui_parties_;

    [SerializeField] private GameObject damage_prefab_;
    /// <summary>
    /// Its instances live under a DamageObjectPool child object, which InitializeObjectPool
    /// creates.
    /// </summary>
    ObjectPool<Damage> damage_object_pool_;

    [SerializeField] private GameObject buffer_icon_animation_prefab_;
    ObjectPool<BufferIconAnimation> buffer_icon_animation_object_pool_;

	UIAtlas character_icon_atlas_;

    [SerializeField] private UIWidget skip_;
    [SerializeField] private UIWidget replay_;
    [SerializeField] private UIWidget next_;

    /// <summary>
    /// Composite format strings whose {0} receives the buffer id after it has been formatted with
    /// the matching number format.
    /// </summary>
    [SerializeField] private string buffer_icon_sprite_name_format_;
    [SerializeField] private string buffer_icon_sprite_name_number_format_;
    [SerializeField] private string buffer_icon_animation_sprite_name_format_;
    [SerializeField] private string buffer_icon_animation_sprite_name_number_format_;
    [SerializeField] private HitCount hit_count_;

    [SerializeField] private RangeCompatibilityGraph range_compatibility_graph_;
    [SerializeField] private RangeCompatibilityMessage range_compatibility_message_;
    [SerializeField] private GetItemWindow get_item_window_;

    [SerializeField] private GameObject turn_root_;
    [SerializeField] private UISprite turn_max_;
    [SerializeField] private UISprite turn_now_;
    [SerializeField] private string turn_number_sprite_name_format_;
    [SerializeField] private float turn_show_time_;
    /// <summary>
    /// The updater passed to Initialize. ShowTurn starts its hide-timer coroutine on it.
    /// </summary>
    Battle.Updater.CoroutineUpdater updater_;
    /// <summary>
    /// Handle to the pending hide timer, kept so HideTurn can stop it. It is null when no timer has
    /// been started or after HideTurn clears it.
    /// </summary>
    Battle.Updater.Coroutine turn_coroutine_;
    /// <summary>
    /// The last turn number shown, so ShowTurn can ignore repeats. ResetTurn sets it back to zero,
    /// and NonSerialized keeps it out of Unity's saved state.
    /// </summary>
    [NonSerialized] int now_turn_;

    [SerializeField] private EvaluationWindow evaluation_window_;

	public event System.Action on_skip;
	public event System.Action on_replay;
	public event System.Action on_next;

    public Party[] parties { get { return ui_parties_; } }
    public GetItemWindow get_item_window { get { return get_item_window_; } }
    public EvaluationWindow evaluation_window { get { return evaluation_window_; } }

    #region Battle.UI.UI members

    public void SetSkipButtonActive(bool active) { skip_.gameObject.SetActive(active); }

    public void SetReplayButtonActive(bool active) { replay_.gameObject.SetActive(active); }

    public void SetNextButtonActive(bool active) { next_.gameObject.SetActive(active); }

    public UIAtlas character_icon_atlas { get { return character_icon_atlas_; } }

    /// <summary>
    /// Must run before the other members, because the party views, pools and updater set here are
    /// used without null checks elsewhere. Calling it again destroys the old party views before
    /// building new ones.
    /// </summary>
    public void Initialize(UIAtlas character_icon_atlas, Battle.Updater.CoroutineUpdater updater)
    {
        character_icon_atlas_ = character_icon_atlas;
        updater_ = updater;
        CreateParty(updater);
        InitializeObjectPool();
        InitializeButton(skip_, OnClickSkip);
        SetSkipButtonActive(false);
        InitializeButton(replay_, OnClickReplay);
        SetReplayButtonActive(false);
        InitializeButton(next_, OnClickNext);
        SetNextButtonActive(false);
        range_compatibility_message_.Initialize(updater);
        // Clears the compatibility graph and message, zeroes the hit counter and hides the turn
        // display, so the screen starts blank.
        ResetRangeCompatibility();
        SetHitCount(0);
        get_item_window_.Initialize();
        evaluation_window_.Initialize();
        HideTurn();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Per-frame tick driven by the battle's own loop rather than by Unity's parameterless Update
    /// message. It forwards the elapsed time to each party view, and the null check makes it do
    /// nothing before Initialize.
    /// </summary>
    public void Update(float delta_time)
    {
        if(ui_parties_ != null)
        {
            for(int i = 0; i < ui_parties_.Length; ++i)
            {
                ui_parties_[i].Update(delta_time);
            }
        }
    }

    /// <summary>
    /// Pairs battle parties with party views by array position. If parties has more entries than
    /// the two views, the indexing throws.
    /// </summary>
    public void SetData(Battle.Party[] parties)
    {
        for(int i = 0; i < parties.Length; ++i)
        {
            ui_parties_[i].SetData(parties[i]);
        }
    }

    public Party GetParty(Battle.Party party)
    {
        return ui_parties_[party.index];
    }

    /// <summary>
    /// Finds the party view from the character's party index, then asks that view for the
    /// character's widget.
    /// </summary>
    public Character GetCharacter(Battle.Character character)
    {
        return GetParty(character.party).GetCharacter(character);
    }

    public Damage SpawnDamageObject()
    {
        return damage_object_pool_.Spawn();
    }

    public BufferIconAnimation SpawnBufferIconAnimationObject()
    {
        return buffer_icon_animation_object_pool_.Spawn();
    }

    /// <summary>
    /// Example: with a format of "icon_{0}" and a number format of "000", buffer id 7 yields
    /// "icon_007".
    /// </summary>
    public string GetBufferIconSpriteName(int buffer_id)
    {
        return string.Format(buffer_icon_sprite_name_format_, buffer_id.ToString(buffer_icon_sprite_name_number_format_));
    }

    public string GetBufferIconAnimationSpriteName(int buffer_id)
    {
        return string.Format(buffer_icon_animation_sprite_name_format_, buffer_id.ToString(buffer_icon_animation_sprite_name_number_format_));
    }

    public void SetHitCount(int count)
    {
        hit_count_.Set(count);
    }

    public void SetRangeCompatibility(Definitions.CharacterRange attacker_range, Definitions.CharacterRange target_range, BattleDefinitions.RangeCompatibility compatibility)
    {
        range_compatibility_graph_.SetGraph(attacker_range, target_range, compatibility);
        range_compatibility_message_.SetMessage(compatibility);
    }

    public void ResetRangeCompatibility()
    {
        range_compatibility_graph_.ResetGraph();
        range_compatibility_message_.ResetMessage();
    }

    /// <summary>
    /// Scans every character of both party views and returns at the first one whose buffer icon
    /// animation is still running. It returns false only when no character has one running.
    /// </summary>
    public bool IsBufferIconAnimationRunning()
    {
        for(int i = 0; i < ui_parties_.Length; ++i)
        {
            foreach(var character in ui_parties_[i].ui_characters)
            {
                if(character.IsBufferIconAnimationRunning()) { return true; }
            }
        }
        return false;
    }

    public void ResetBufferIconAnimation()
    {
        for(int i = 0; i < ui_parties_.Length; ++i)
        {
            foreach(var character in ui_parties_[i].ui_characters)
            {
                character.ResetBufferIconAnimation();
            }
        }
    }

    public void SetBufferIconAnimationEnabled(bool flag)
    {
        for(int i = 0; i < ui_parties_.Length; ++i)
        {
            foreach(var character in ui_parties_[i].ui_characters)
            {
                character.SetBufferIconAnimationEnabled(flag);
            }
        }
    }

	public void ResetCheer()
	{
        for(int i = 0; i < ui_parties_.Length; ++i)
        {
            ui_parties_[i].ResetCheer();
        }
	}

    /// <summary>
    /// ShowTurn uses the same sprite name format for the current turn. MakePixelPerfect resizes the
    /// sprite to match its new image.
    /// </summary>
    public void SetMaxTurn(int max)
    {
        turn_max_.spriteName = string.Format(turn_number_sprite_name_format_, max);
        turn_max_.MakePixelPerfect();
    }

    public void ResetTurn()
    {
        now_turn_ = 0;
    }

    /// <summary>
    /// Returns early when the turn is unchanged, so repeated calls for one turn neither restart the
    /// timer nor redraw the number. Otherwise it shows the number and starts a coroutine that calls
    /// HideTurn after turn_show_time_ seconds.
    /// </summary>
    public void ShowTurn(int now)
    {
        if(now_turn_ == now) { return; }
        now_turn_ = now;
        turn_now_.spriteName = string.Format(turn_number_sprite_name_format_, now);
        turn_now_.MakePixelPerfect();
        turn_root_.SetActive(true);
        turn_coroutine_ = updater_.StartCoroutine(ShowTurnCoroutine());
    }

    /// <summary>
    /// Hides the display and cancels any pending timer, leaving the handle null for the next
    /// ShowTurn.
    /// </summary>
    public void HideTurn()
    {
        turn_root_.SetActive(false);
        if(turn_coroutine_ != null)
        {
            turn_coroutine_.Stop();
            turn_coroutine_ = null;
        }
    }

	public void SetEnabledArmorGaugeDrop(bool value)
	{
		for(int i = 0; i < parties.Length; ++i) { ui_parties_[i].SetEnabledArmorGaugeDrop(value); }
	}

    #endregion

    #region Private members

    /// <summary>
    /// Destroys any existing views first. It then makes two views from the prefab, names each with
    /// its index as a suffix, and keeps them out of saved scenes and builds. The bool passed to
    /// Initialize is false for index 0 and true for index 1.
    /// </summary>
    private void CreateParty(Battle.Updater.CoroutineUpdater updater)
    {
        if(ui_parties_ != null)
        {
            foreach(var party in ui_parties_) { UnityObjectUtility.Destroy(party.gameObject); }
            ui_parties_ = null;
        }
        var new_parties = new Party[2];
        for(int i = 0; i < new_parties.Length; ++i)
        {
            var party_object = UnityObjectUtility.PrefabInstantiate(party_prefab_);
            party_object.name = party_prefab_.name + i;
            party_object.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
            party_object.transform.SetParent(transform, false);
            var party = party_object.GetComponent<Party>();
            new_parties[i] = party;
            party.Initialize(this, widget_.transform, i != 0, updater);
        }
        ui_parties_ = new_parties;
    }

    /// <summary>
    /// Each pool gets its own child root object on this object's layer, so spawned instances render
    /// with the UI. The first lambda creates an instance and the others forward to OnSpawn,
    /// OnDespawn and DestroyInstance.
    /// </summary>
    private void InitializeObjectPool()
    {
        {
            var root_object = new GameObject("DamageObjectPool");
            root_object.layer = gameObject.layer;
            var root_trans = root_object.transform;
            root_trans.SetParent(transform, false);
            damage_object_pool_ = new ObjectPool<Damage>(
                () =>
                {
                    var damage_object = UnityEngine.Object.Instantiate(damage_prefab_) as GameObject;
                    damage_object.transform.SetParent(root_trans, false);
                    var damage = damage_object.GetComponent<Damage>();
                    // Damage instances get Initialize once, at creation; the buffer icon
                    // animations made below get no such call.
                    damage.Initialize();
                    return damage;
                },
                (a) => { a.OnSpawn(); },
                (a) => { a.OnDespawn(); },
                (a) => { a.DestroyInstance(); });
        }
        {
            var root_object = new GameObject("BufferIconAnimationObjectPool");
            root_object.layer = gameObject.layer;
            var root_trans = root_object.transform;
            root_trans.SetParent(transform, false);
            buffer_icon_animation_object_pool_ = new ObjectPool<BufferIconAnimation>(
                () =>
                {
                    var icon_object = UnityEngine.Object.Instantiate(buffer_icon_animation_prefab_) as GameObject;
                    icon_object.transform.SetParent(root_trans, false);
                    var icon = icon_object.GetComponent<BufferIconAnimation>();
                    return icon;
                },
                (a) => { a.OnSpawn(); },
                (a) => { a.OnDespawn(); },
                (a) => { a.DestroyInstance(); });
        }
    }

    /// <summary>
    /// Waits turn_show_time_ seconds using the updater's own wait type, then hides the turn
    /// display.
    /// </summary>
    private System.Collections.IEnumerator ShowTurnCoroutine()
    {
        yield return new Battle.Updater.CoroutineWait(turn_show_time_);
        HideTurn();
    }

	private void OnClickSkip()
	{
		if(on_skip != null) { on_skip(); }
	}

	private void OnClickReplay()
	{
		if(on_replay != null) { on_replay(); }
	}

	private void OnClickNext()
	{
		if(on_next != null) { on_next(); }
	}

    /// <summary>
    /// Turns a plain widget into a button. It adds an NGUI event trigger that cancels the next
    /// tooltip on press and invokes the callback on click, plus a 2D box collider that matches the
    /// widget's local bounds so touches can hit it. Each call adds new components, so it expects
    /// one call per widget.
    /// </summary>
    private static void InitializeButton(UIWidget widget, EventDelegate.Callback callback)
    {
        var button_touch_trigger = widget.gameObject.AddComponent<UIEventTrigger>();
        button_touch_trigger.onPress.Add(new EventDelegate(UICamera.CancelNextTooltip));
        button_touch_trigger.onClick.Add(new EventDelegate(callback));
        var collider = widget.gameObject.AddComponent<BoxCollider2D>();
        collider.offset = widget.localCenter;
        collider.size = widget.localSize;
    }

    #endregion
}

} // namespace Battle.UI
