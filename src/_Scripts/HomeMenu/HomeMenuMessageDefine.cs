/*
 * Turns a DateTime into two lookup values: an hour-band index from its hour, and a lowercase
 * English month name from its month. Both methods are static and stateless, and they read only the
 * value passed in, so they can be called in any order.
 */
using System;
using UnityEngine;

//============================================================
//HOMEメニュー内のメッセージ定義
//============================================================
public static class HomeMenuMessageDefine
{
	//定義値
	const int HOUR_TYPE_MORNING = 5;				//< 朝の開始時間
	const int HOUR_TYPE_DAYTIME = 10;				//< 昼の開始時間
	const int HOUR_TYPE_EVENING = 15;				//< 夕方の開始時間
	const int HOUR_TYPE_NIGHT = 19;					//< 夜の開始時間
	/// <summary>
	/// This is an inclusive upper bound on the night band, unlike the starting hours above, which
	/// open the next band.
	/// </summary>
	const int HOUR_TYPE_ENDDAY = 23;				//< 1日の終了時間

	const int MONTH_JANUARY = 1;					//< 月(1月)
	const int MONTH_FEBRUARY = 2;					//< 月(2月)
	const int MONTH_MARCH = 3;						//< 月(3月)
	const int MONTH_APRIL = 4;						//< 月(4月)
	const int MONTH_MAY = 5;						//< 月(5月)
	const int MONTH_JUNE = 6;						//< 月(6月)
	const int MONTH_JULY = 7;						//< 月(7月)
	const int MONTH_AUGUST = 8;						//< 月(8月)
	const int MONTH_SEPTEMBER = 9;					//< 月(9月)
	const int MONTH_OCTOBER = 10;					//< 月(10月)
	const int MONTH_NOVEMBER = 11;					//< 月(11月)
	const int MONTH_DECEMBER = 12;					//< 月(12月)

	//============================================================
	//時刻から時間帯を取得
	//============================================================
	public static int getTimeHour( System.DateTime in_time )
	{
		// The default 4 is kept for any hour that no band below matches, which is hours 0 through
		// 4, before morning starts at 5.
		int time_hour_type = 4;
		// Each band runs from its own start hour up to, but not including, the next start, so hour
		// 9 gives 0, 10 gives 1, 18 gives 2 and 19 gives 3.
		if( HOUR_TYPE_MORNING <=  in_time.Hour && in_time.Hour < HOUR_TYPE_DAYTIME ) time_hour_type = 0;
		else if( HOUR_TYPE_DAYTIME <=  in_time.Hour && in_time.Hour < HOUR_TYPE_EVENING ) time_hour_type = 1;
		else if( HOUR_TYPE_EVENING <=  in_time.Hour && in_time.Hour < HOUR_TYPE_NIGHT ) time_hour_type = 2;
		else if( HOUR_TYPE_NIGHT <=  in_time.Hour && in_time.Hour <= HOUR_TYPE_ENDDAY ) time_hour_type = 3;
		// Since DateTime.Hour is always 0–23, the result is always 0–4, and hour 23 still lands in
		// band 3 through the inclusive end check.
		return time_hour_type;
	}
	//============================================================
	//時刻から月を取得
	//============================================================
	public static string getMonth( System.DateTime in_time )
	{

		// The result stays empty only when no case matches, and DateTime.Month is always 1–12, so
		// every date gets a name.
		string result = string.Empty;

		// The constants follow DateTime.Month's numbering from 1, so a date in March gives 3 and
		// therefore "march".
		switch (in_time.Month) {
				case MONTH_JANUARY:result = "january";break;
				case MONTH_FEBRUARY:result = "february";break;
				case MONTH_MARCH:result = "march";break;
				case MONTH_APRIL:result = "april";break;
				case MONTH_MAY:result = "may";break;
				case MONTH_JUNE:result = "june";break;
				case MONTH_JULY:result = "july";break;
				case MONTH_AUGUST:result = "august";break;
				case MONTH_SEPTEMBER:result = "september";break;
				case MONTH_OCTOBER:result = "october";break;
				case MONTH_NOVEMBER:result = "november";break;
				case MONTH_DECEMBER:result = "december";break;
				default:break;
				}

		return result;
	}




}
