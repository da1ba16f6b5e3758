/*
 * Holds the parsed lines of one message script as a list of Param records. The text is split on
 * commas and read in fixed-size groups: six fields for plain scripts, and eight (optionally nine)
 * for animated ones. Each parse replaces the previous contents.
 */
using System;

namespace Adventure
{
	public class MessageData
	{
		private System.Collections.Generic.List< Param >	param_ = new System.Collections.Generic.List< Param >();

		public System.Collections.Generic.List< Param > param
		{
			get{ return param_; }
		}

		/// <summary>
		/// No field can contain a comma, since the whole text is split on them. The Length-1 bound
		/// drops a trailing piece: "1,Al,s,c,m,Hi," splits into seven pieces and yields one record.
		/// </summary>
		public void SetParam( string text )
		{
			string[] split_strings = text.Split( new Char[] {','} );
			
			param_.Clear();

			for( int i=0; i<split_strings.Length-1; i+=6 ){
				Param param = new Param();
				
				param.index_        = Utility.intParse( split_strings[i + 0] );
				param.name_         = split_strings[i + 1];
				param.voice_sheet_  = split_strings[i + 2];
				param.voice_cue_    = split_strings[i + 3];
				param.model_        = split_strings[i + 4];
				param.message_      = split_strings[i + 5];
				
				param_.Add( param );
			}
		}

		public void SetParamInAnim( string text )
		{
			string[] split_strings = text.Split( new Char[] {','} );

			param_.Clear();

			for( int i=0; i<split_strings.Length-1; i+=8 )
			{
				Param param = new Param();

				param.index_        = Utility.intParse( split_strings[i + 0] );
				param.name_         = split_strings[i + 1];
				param.voice_sheet_  = split_strings[i + 2];
				param.voice_cue_    = split_strings[i + 3];

				// This one model name is stored as a different name; every other model name is
				// kept as written.
				if(split_strings[i + 4] == "yuris")
				{
					param.model_        = "julis";
				}
				else
				{
					param.model_        = split_strings[i + 4];
				}
				param.message_      = split_strings[i + 5];
				param.anim_name     = split_strings[i + 6];
				param.face_name     = split_strings[i + 7];

                //例外処理
                if (split_strings.Length > (i + 8))
                {
                    int i1 = 0;

                    // An optional ninth field is taken as exception_face_name only if it exists,
                    // holds no line break and parses as an integer. A piece with a line break,
                    // such as one that begins the next line of text, is left as the next record's
                    // index.
                    if (!(split_strings[i + 8].IndexOf("\r") >= 0 || split_strings[i + 8].IndexOf("\n") >= 0))
                    {
                        if (int.TryParse(split_strings[i + 8], out i1))
                        {
                            param.exception_face_name = split_strings[i + 8];
                            // Together with the loop's i += 8 this advances to i + 9, skipping the
                            // extra field: a record at 0 that has one puts the next record at 9.
                            i++; //調整
                        }
                    }
                }
				
				param_.Add( param );
			}
		}

		private bool IsTextTag( string in_text, bool in_tag )
		{
			bool b = in_tag;
			
			if( in_text == "[" ){
				b = true;
			}

			if( in_text == "]" ){
				b = false;
			}

			return b;
		}

        //------------------------------------------------------------
        //表示中のテキストの、残りをスペースで埋める
        // 
        // [例　改修前：ああ\nああ
        //       改修後：ああ\nあああ
        //  　               ^remain
        //
        private string FillText(string in_text, string in_org, int in_index)
        {
            bool tag = false;
            for (int i = in_index + 1; i < in_org.Length; ++i)
            {
                string ch = in_org.Substring(i, 1);

                bool tmp = IsTextTag(ch, tag);

                if (tmp != tag || tmp)
                {
                    tag = tmp;

                    continue;
                }


                if (ch == "\n")
                {
                    in_text += "\n";

                    continue;
                }

                if (ch == "\r")
                {
                    continue;
                }

                in_text += "　";
            }

            return in_text;
        }


		/// <summary>
		/// One parsed script line. anim_name, face_name and exception_face_name are filled only by
		/// SetParamInAnim.
		/// </summary>
		[Serializable]
		public class Param
		{
			public int		index_;			// インデックス
			public string	name_;			// 名前
			public string	voice_sheet_;	// ボイスシート
			public string	voice_cue_;		// ボイスキュー
			public string	model_;			// モデルファイル名

			public string	message_;		// 表示文字

			public string	anim_name;		// 再生するアニメーション名
			public string	face_name;		// ループ時のフェイス再生
            public string	stop_face_name; // 停止時のフェイス再生
			public string	exception_face_name; // 特殊なフェイス再生

		}
	}
}
