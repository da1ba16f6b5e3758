/// <summary>
/// A Lua facade over the message window. It forwards loading of scenario text, window open, close
/// and play, announcements, choices and font changes to MessageObj, MessageDataLoader, MessageLog
/// and MessageChoice. Open, Close and Play return MessageObj's results, while is_message_load and
/// is_end let scripts poll progress.
/// </summary>
[UniLuaBinder.Class("Adventure.MessageWindow")]
public class AdventureLuaMessageWindow
{
    private Adventure.MessageObj message_obj_;

    private Adventure.MessageDataLoader message_data_loader_;

    private Adventure.MessageLog message_log_;

    private Adventure.MessageChoice message_choice_;

    public AdventureLuaMessageWindow(Adventure.MessageObj message_obj, Adventure.MessageDataLoader message_data_loader, Adventure.MessageLog message_log, Adventure.MessageChoice message_choice)
    {
        message_obj_ = message_obj;
        message_data_loader_ = message_data_loader;
        message_log_ = message_log;
        message_choice_ = message_choice;
    }

    public bool is_message_load { get { return message_data_loader_.is_load; } }
    public bool is_end { get { return message_obj_.is_end; } }

    public void LoadMessage(string path, string name)
    {
        message_data_loader_.load(path, name);
    }

    public bool Open()
    {
        return message_obj_.open();
    }

    /// <summary>
    /// Closes with no completion callback.
    /// </summary>
    public bool Close()
    {
        return message_obj_.close(null);
    }

    public bool Play()
    {
        return message_obj_.play();
    }

    public void Reset()
    {
        message_obj_.reset();
    }

    public void HideMessage()
    {
        message_obj_.HideMessage();
    }

    public void PlayAnnouncement(float wait_time, string firstImage, string secondImage="", string thirdImage="") {
        // Nil arguments from Lua arrive as null, and these are turned into empty strings.
        if (secondImage == null) {
            secondImage = "";
        }
        if (thirdImage == null) {
            thirdImage = "";
        }

        message_obj_.setAnnouncement(firstImage, secondImage, thirdImage, wait_time);
    }

    public void SetAnnouncementParam(float position_x, float position_y, float position_z, float scale, int id) {
        message_obj_.setAnnouncementSetting(position_x, position_y, position_z, scale, id);
    }

    public void SetAnnouncement() {
        message_obj_.DrawAnnouncement();
    }

    /// <summary>
    /// id indexes the params of the currently loaded message data. The face numbers are written as
    /// strings into that shared Param, so 3 becomes "3", and the same object then goes to both the
    /// window and the log.
    /// </summary>
    public void SetMessage(int id, int face, int stopFace,
        bool is_screen_skip = true, bool is_auto_mode = false, float auto_wait_time = 0.5f)
    {
        var current = message_data_loader_.GetCurrentMessageData();
        Adventure.MessageData.Param param = current.param[id];

        param.face_name = face.ToString();
        param.stop_face_name = stopFace.ToString();

        message_obj_.setMessage(param, is_screen_skip, is_auto_mode, auto_wait_time);
        message_log_.addMessage(param);
    }

    /// <summary>
    /// The third and fourth choices default to 0 when the script leaves them out.
    /// </summary>
    public void SetChoice(int choice1, int choice2, int choice3 = 0, int choice4 = 0)
    {
        message_choice_.SetChoice(choice1, choice2, choice3, choice4);
    }

    public void SetFontSize(int font_size)
    {
        message_obj_.setFontSize(font_size);
    }

    public void ResetFontSize()
    {
        message_obj_.resetFontSize();
    }

    public void ShakeWindow(int value)
    {
        message_obj_.shakeWindow(value);
    }

    /// <summary>
    /// Returns MessageChoice's current choice value as stored.
    /// </summary>
    public int GetChoice()
    {
        return message_choice_.choice;
    }

}
