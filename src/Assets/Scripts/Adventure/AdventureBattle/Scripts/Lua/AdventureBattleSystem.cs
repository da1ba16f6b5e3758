/*
 * Lua-facing wrapper bound as the class "AdventureBattle.System". The battle system stores one
 * instance in the AdventureBattle table, and its calls forward to that battle system.
 * LuaMathRandom follows math.random's argument rules but draws from the battle's generator.
 */
using System;
using UnityEngine;
using UniLuaHelper;
using UniLuaBinder;

namespace AdventureBattle
{
namespace Lua
{
	/**
	* スクリプトコールバック
	*/
	[Class("AdventureBattle.System")]
	public class AdventureBattleSystem
	{
		// インスタンス
		global::AdventureBattleSystem instance_;

		/**
		* コンストラクタ
		*/
		public AdventureBattleSystem(global::AdventureBattleSystem instance)
		{
			this.instance_ = instance;
		}

		/**
		* スキップ
		*/
		public bool skip
		{
			get{return this.instance_.skip;}
		}

		/**
		* 乱数取得
		*/
		public static int LuaMathRandom(UniLua.ILuaState lua)
		{
			// インスタンスを取り出す.
			if(lua.IsTable(1) == false){
				// Scripts must call it with method syntax, so that argument 1 is the wrapper table
				// carrying _this.
				return lua.L_Error("LuaMathRandom() is not static.");
			}
			lua.GetField(1, "_this");
			AdventureBattleSystem this_ = lua.ToObject(-1) as AdventureBattleSystem;
			lua.Pop(1);

			// this を１つずらす.
			lua.Remove(1);

			// ランダム取得
			double random = this_.instance_.random.random.NextDouble();

			// With self removed, the stack holds only the caller's arguments.
			switch(lua.GetTop()){
				case 0:
					// With no arguments, it returns a value in [0, 1).
					lua.PushNumber(random);
					break;

				case 1:
				{
					double max = lua.L_CheckNumber(1);
					lua.L_ArgCheck(1 <= max, 1, "interval is empty");
					// With one argument, the result is an integer in 1..max: for a draw of 0.42
					// and max 6, floor(2.52)+1 gives 3.
					lua.PushNumber(Math.Floor(random * max) + 1);
				}break;

				case 2:
				{
					double min = lua.L_CheckNumber(1);
					double max = lua.L_CheckNumber(2);
					lua.L_ArgCheck(min <= max, 2, "interval is empty");
					// With two arguments, the result is in min..max: for a draw of 0.42 and 3..5,
					// floor(1.26)+3 gives 4.
					lua.PushNumber(Math.Floor(random * (max - min + 1)) + min);
				}break;

				default:
					return lua.L_Error("wrong number of arguments");
			}

			return 1;
		}

		/**
		* エフェクトロード
		*/
		public void LoadEffect(string name)
		{
			this.instance_.LoadEffect(name);
		}

		/**
		* エフェクト生成
		*/
		public Battle.Lua.Effect SpawnEffect(string name)
		{
			var effect = this.instance_.SpawnEffect(name);
			// Even a null spawn result is wrapped, so scripts always get an Effect object.
			return new Battle.Lua.Effect(effect);
		}

		/**
		* カメラアニメーションロード
		*/
		public void LoadCameraAnimation(string name)
		{
			this.instance_.LoadCameraAnimation(name);
		}

		/*
		* SE再生
		*/
		public void PlaySE(string name)
		{
			// スキップ中は鳴らさない
			if(this.instance_.skip){
				// Silent while skipping, or while dont_play_se is set; otherwise cues play from
				// the sheet loaded in Initialize.
				return;
			}

			if(this.instance_.dont_play_se){
				return;
			}

			GameSystem.instance.cri_manager.PlaySE("battle_se", name, null, false, 0);
		}

		/**
		* カメラアニメーション再生
		*/
		public void PlayCameraAnimation(string name)
		{
			this.instance_.PlayCameraAnimation(name);
		}

		/**
		* 背景の表示非表示
		*/
		public void SetBackgroundActive(bool active)
		{
			this.instance_.SetBackgroundActive(active);
		}
	}
}
}
