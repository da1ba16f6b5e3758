/*
 * Holds quest scene parameters as a list of Param records, each with map, adv and event names, a
 * camera pose and a list of character placements. SetParam parses flat comma-separated text into
 * those records. load starts a coroutine that sets is_load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestData : MonoBehaviour {
	public	class	CharaParam{
		public	string  chara_name_;
		public	Vector3	chara_pos_;
		public	Vector3	chara_rot_;
		public	Vector3	chara_scl_;
	};
	public	class	Param{
		public	int		index_;
		public	int		type_;
		public	string	map_name_;
		public	string	adv_name_;
		public	string	event_name_;
		public	List<CharaParam>	chara_param_= new List<CharaParam>();
		public	Vector3	camera_pos_;
		public	Vector3	camera_rot_;
		public	float	camera_field_;
		public	bool	is_load_;
	};
	//====================================================
	private	bool				is_load_;			// 起動中
	private	List<Param>			param_		= new List<Param>();
	//====================================================
	public	bool				is_load		{ get { return is_load_;	} }
	public	List<Param>			param		{ get { return param_;		} }
	//====================================================
	//コルーチン---------------------------
	private IEnumerator loadCoroutine(string in_file_path, string in_file_name)
	{
		// StartCoroutine runs this body up to the first yield, so is_load is already true when
		// load returns.
		is_load_	= false;
		is_load_	= true;
		yield return null;
	}
	//============================
	private void SetParam( string text )
	{
		string[] columns = text.Split (',');
		int		 column = 0;
		// The final column is never read as the start of a record, so the empty column after a
		// trailing comma is ignored. Each record takes 12 columns plus 10 per character; for
		// example, one character uses 22 columns. A shorter record runs the index past the array
		// and throws.
		while(column < (columns.Length - 1)){
			Param	param	= new Param();
			param.index_		= Utility.intParse(columns[column++]);
			param.type_			= Utility.intParse(columns[column++]);
			param.map_name_		= (columns[column++]);
			param.adv_name_		= (columns[column++]);
			param.event_name_	= (columns[column++]);
			// C# evaluates arguments left to right, so the three columns fill x, y and z in order.
			param.camera_pos_	= new Vector3(Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]));
			param.camera_rot_	= new Vector3(Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]));
			param.camera_field_	= Utility.floatParse(columns[column++]);
			//キャラクター
			int	chara_num	= Utility.intParse(columns[column++]);
			for(int i = 0; i < chara_num; i++){
				CharaParam	chara_param	= new CharaParam();
				chara_param.chara_name_		= (columns[column++]);
				chara_param.chara_pos_		= new Vector3(Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]));
				chara_param.chara_rot_		= new Vector3(Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]));
				chara_param.chara_scl_		= new Vector3(Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]),Utility.floatParse(columns[column++]));
				param.chara_param_.Add(chara_param);
			}
			param.is_load_	= false;
			param_.Add(param);
		}
	}
	//外部関数-----------------------------
	public void load(string in_file_path, string in_file_name)
	{
		StartCoroutine(loadCoroutine( in_file_path, in_file_name));
	}
}
