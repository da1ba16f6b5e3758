/*
 * Renders one log line: Set picks the frame sprite, builds the message with NGUI color tags and
 * formats the elapsed time. Each colored span has the form [code]text[-], where [-] returns to the
 * previous color, and guild names are tinted with the color from their master entry.
 */
using System.Linq;
using UnityEngine;

namespace GvG2.UI {
  public class LogItem : MonoBehaviour {
    [SerializeField] UISprite frame_;
    [SerializeField] string normal_log_frame_name_;
    [SerializeField] string bad_log_frame_name_;
    [SerializeField] UILabel label_;
    [SerializeField] string normal_log_text_color_code_;
    [SerializeField] string good_log_text_color_code_;
    [SerializeField] string bad_log_text_color_code_;
    [SerializeField] UILabel elapsed_time_label_;

    public void Set(WebClient.API.eventGvgGetGuildListResponse.LogData log_data, MasterEventGuildData[] guild_data) {
      // Only a rank-up by an opposing guild uses the bad frame; every other type uses the normal
      // one.
      bool is_bad_log = (log_data.type == WebClient.API.eventGvgGetGuildListResponse.LogType.kOpponentGuildRankUp);
      frame_.spriteName = is_bad_log ? bad_log_frame_name_ : normal_log_frame_name_;

      label_.text = GenerateLogMessage(log_data, guild_data);
      elapsed_time_label_.text = ElapsedTimeToString(log_data.elapsedTime);
    }

    public string GenerateLogMessage(WebClient.API.eventGvgGetGuildListResponse.LogData log_data, MasterEventGuildData[] guild_data) {
      string result = string.Empty;
      // The two rank-up cases differ only in the color of the rank line. Any type not listed here
      // yields an empty message.
      switch (log_data.type) {
      case WebClient.API.eventGvgGetGuildListResponse.LogType.kMyGuildRankUp:
        result = GetGuildNameText(log_data.guildId, guild_data) + "[" + normal_log_text_color_code_ + "]が[-]\n[" + good_log_text_color_code_ + "]" + log_data.rank + "位に上昇！[-]";
        break;
      case WebClient.API.eventGvgGetGuildListResponse.LogType.kOpponentGuildRankUp:
        result = GetGuildNameText(log_data.guildId, guild_data) + "[" + normal_log_text_color_code_ + "]が[-]\n[" + bad_log_text_color_code_ + "]" + log_data.rank + "位に上昇！[-]";
        break;
      case WebClient.API.eventGvgGetGuildListResponse.LogType.kStartRushTime:
        result = "[" + normal_log_text_color_code_ + "]対　[-]" + GetGuildNameText(log_data.guildId, guild_data) + "\n[" + good_log_text_color_code_ + "]ラッシュ開始！[-]";
        break;
      case WebClient.API.eventGvgGetGuildListResponse.LogType.kExLeaderKilled:
        result = "[" + normal_log_text_color_code_ + "]" + log_data.userName + "が[-]\n[" + good_log_text_color_code_ + "]EXリーダーを撃破！[-]";
        break;
      default:
        break;
      }
      return result;
    }

    public string GetGuildNameText(int guild_id, MasterEventGuildData[] guild_data) {
      // A guild id missing from guild_data yields an empty string, so the message is built without
      // the name.
      var item = guild_data.FirstOrDefault((a) => { return a.guildId == guild_id; });
      if (item != null) {
        return "[" + item.color + "]" + item.guildName + "[-]";
      }
      return string.Empty;
    }

    /// <summary>
    /// Reduces a count of seconds to the largest unit whose value stays below the next step,
    /// truncating with integer division. For example, 59 stays 59 seconds, 3599 becomes 59 minutes
    /// and 3600 becomes 1 hour. 90000 becomes 1500 minutes, then 25 hours, then 1 day.
    /// </summary>
    public static string ElapsedTimeToString(int elapsed_time) {
      if (elapsed_time < 60) {
        return elapsed_time.ToString() + "秒前";
      } else {
        elapsed_time = elapsed_time / 60;

        if (elapsed_time < 60) {
          return elapsed_time.ToString() + "分前";

        } else {
          elapsed_time = elapsed_time / 60;

          if (elapsed_time < 24) {
            return elapsed_time.ToString() + "時間前";

          } else {
            elapsed_time = elapsed_time / 24;

            return elapsed_time.ToString() + "日前";
          }
        }
      }
    }
  }
}
