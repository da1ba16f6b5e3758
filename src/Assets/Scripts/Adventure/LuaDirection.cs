/*
 * Screen effects for Lua scripts: fades, flashes and camera shake. Each effect clears is_end_ and
 * sets it again in its completion callback, so a script can poll is_end to wait. Fades and flashes
 * disable the message UI buttons while they run and enable them again when they finish.
 */
using UnityEngine;
using System;

[UniLuaBinder.Class("Adventure.Direction")]
public class AdventureLuaDirection
{
    private Adventure.MessageUpperUI message_upper_ui_;

    private FadeController fade_controller_;

    private Adventure.DirectionCtrl direction_ctrl_;

    private bool is_end_;

    public AdventureLuaDirection(Adventure.MessageUpperUI in_upper_ui, FadeController fade_controller, Adventure.DirectionCtrl direction_ctrl)
    {
        message_upper_ui_ = in_upper_ui;
        fade_controller_ = fade_controller;
        direction_ctrl_ = direction_ctrl;
    }

    public bool is_end { get { return is_end_; } }

    public void SetFadeColor(Color color)
    {
        // Shows the overlay in the given colour without starting a fade or touching is_end_.
        fade_controller_.gameObject.SetActive(true);
        fade_controller_.SetColor(color);
    }

    public void FadeIn(Color color, float time)
    {
        SetButtonEnable(false);
        is_end_ = false;
        fade_controller_.gameObject.SetActive(true);
        fade_controller_.SetColor(color);
        // After a fade-in the overlay is hidden, whereas a fade-out leaves it active so the screen
        // stays covered.
        fade_controller_.FadeIn(time, 0f, new Action(() =>
            {
                SetButtonEnable(true);
                is_end_ = true;
                fade_controller_.gameObject.SetActive(false);
            }));
    }

    public void FadeOut(Color color, float time)
    {
        SetButtonEnable(false);
        is_end_ = false;
        fade_controller_.gameObject.SetActive(true);
        // Starts from the colour at alpha 0 and fades up to alpha 1.
        fade_controller_.SetColor(new Color(color.r, color.g, color.b, 0f));
        fade_controller_.FadeOut(time, 1f, new Action(() =>
        {
            SetButtonEnable(true);
            is_end_ = true;
        }));
    }

    public void Flash(Color color)
    {
        SetButtonEnable(false);
        is_end_ = false;
        fade_controller_.gameObject.SetActive(true);
        fade_controller_.SetColor(new Color(color.r, color.g, color.b, 0f));
        // Flash reaches alpha 1 in 0.1 seconds and stays until FlashEnd clears the colour and
        // hides the overlay.
        fade_controller_.Fade(0.1f, 1f, new Action(() =>
        {
            SetButtonEnable(true);
            is_end_ = true;
        }));
    }

    public void FlashEnd()
    {
        fade_controller_.SetColor(new Color(0f, 0f, 0f, 0f));
        fade_controller_.gameObject.SetActive(false);
    }

    public void ShakeCamera(int in_frame, Vector3 in_vec)
    {
        // Shake does not disable the buttons, but its completion callback still enables them.
        is_end_ = false;
        direction_ctrl_.ShakeCamera(in_frame, in_vec, new Action(() =>
        {
            SetButtonEnable(true);
            is_end_ = true;
        }));
    }

    private void SetButtonEnable(bool is_enable)
    {
        // Without an upper UI, the effects run and no buttons are touched.
        if (message_upper_ui_ != null)
        {
            message_upper_ui_.SetButtonEnable(is_enable);
            message_upper_ui_.button_bg.SetEnable(is_enable);
        }
    }
}
