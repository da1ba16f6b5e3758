using LitJson;
using UnityEngine;

/** 
 * マスターのインターフェイス
 * @note どの型でもマスターとして扱えるように。
 */
public interface iMaster
{
	/** 
	 * @brief	マスターの名前を取得する
	 * @return	マスター名(ファイル名含む場合あり)を返す。
	 * @note	実際のファイル名の設定はDataMaster.Save()内で行っている。
	 */
	string file_name{ get; }
	
	/** 
	 * @brief	マスターの名前を取得する
	 * @return	拡張子除くマスター名を返す。
	 */
	string master_name{ get; }
	
	/** 
	 * @brief			jsonの内容をマスターの形式にキャストする。
	 * @note			通信ロード時はここを一度呼ぶ。
	 * @param json		jsonの内容
	 * @param save 		保存するかどうか
	 */
	void SetMaster(string json, bool save = true);
	
	/** 
	 * @brief			jsonを保存
	 * @note			SetMasterで呼ばれるので、直接呼ばないこと。呼ぶと二度保存される。
	 * @param json		jsonの内容
	 */
	void Save(string json);
	
	/** 
	 * @brief			jsonを読み込み
	 * @note			起動時、SetMasterでデータロード、ローカルファイル書いてあったらこっち呼ぶ。
	 */
	bool Load();
}
