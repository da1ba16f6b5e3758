/*
 * A Lua wrapper for the stroke interaction. Start clears the state, targets the character and
 * registers two completion callbacks that set is_end_ together with RESULT_HALF or RESULT_SUCCESS.
 * A script polls is_end and then reads result, which stays RESULT_NONE (0) until one of the
 * callbacks fires.
 */
using UnityEngine;

[UniLuaBinder.Class("Adventure.Stroke")]
public class AdventureLuaStroke
{
    private const int RESULT_NONE = 0;
    private const int RESULT_HALF = 1;
    private const int RESULT_SUCCESS = 2;

    private Adventure.StrokeCtrl stroke_ctrl_;

    private bool is_end_;

    private int result_;

    public AdventureLuaStroke(Adventure.StrokeCtrl in_stroke_ctrl)
    {
        stroke_ctrl_ = in_stroke_ctrl;
    }

    public bool is_end { get { return is_end_; } }

    public int result { get { return result_; } }

    public void Start(AdventureLuaCharacter in_chara)
    {
        Reset();
        stroke_ctrl_.SetTarget(in_chara.chara_controller);
        stroke_ctrl_.Initialize(
            () =>
            {
                is_end_ = true;
                result_ = RESULT_HALF;
            },
            () =>
            {
                is_end_ = true;
                result_ = RESULT_SUCCESS;
            });
    }

    public void Reset()
    {
        is_end_ = false;
        result_ = 0;
    }

    public void Restart()
    {
        stroke_ctrl_.Restart();
    }


    public void End()
    {
        stroke_ctrl_.End();
    }

    /// <summary>
    /// Reuses is_end_ to signal that the logo has finished. The integer is cast straight to
    /// QuestEventLogo.EventType.
    /// </summary>
    public void ShowEventLogo(int type)
    {
        is_end_ = false;

        stroke_ctrl_.ShowEventLogo((Quest.QuestEventLogo.EventType)type, () =>
        {
            is_end_ = true;
        });
    }

    public void HideEventLogo()
    {
        stroke_ctrl_.HideEventLogo();
    }

}
