/*
 * Loads message scripts by file name and caches each parsed MessageData under that name. load and
 * loadInAnim reuse a cached entry or create and register a new one. A new entry is filled from a
 * local file in test mode, or else through the common data loader's callback. is_load goes false
 * while a load is pending and true once it ends, and the current message data points at the latest
 * requested file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace Adventure
{
	public class MessageDataLoader : MonoBehaviour
	{
		private bool is_load_ = false;

		public bool is_load
		{
			get{ return is_load_; }
		}

		private bool is_test_ = false;
		public bool is_test
		{
			set{ is_test_ = value; }
		}

		private MessageData current_message_data_;

		private Dictionary< string, MessageData >	load_message_data_ = new Dictionary< string, MessageData >();

		public MessageData GetMessageData( string file_name )
		{
			MessageData	data = null;
			load_message_data_.TryGetValue( file_name, out data );
			return data;
		}

		public MessageData GetCurrentMessageData()
		{
			return current_message_data_;
		}

		//////////////////////////////////////////////////
		/// file 読み込み

		public void load( string in_file_path, string in_file_name )
		{
			MessageData	data = GetMessageData( in_file_name );
			
			if( data != null ){
				current_message_data_ = data;
				is_load_ = true;
			
				return;
			}

			current_message_data_ = new MessageData();

			// The entry is registered before loading, so a later request for the same name finds
			// it instead of adding a duplicate key, which Dictionary.Add would reject.
			load_message_data_.Add( in_file_name, current_message_data_ );

			loadCoroutine( in_file_path, in_file_name );
		}

		public void loadInAnim( string in_file_path, string in_file_name )
		{
			MessageData data = GetMessageData( in_file_name );

			if( data != null ){
				current_message_data_ = data;
				is_load_ = true;

				return;
			}

			current_message_data_ = new MessageData();

			load_message_data_.Add( in_file_name, current_message_data_ );

			loadInAnimCoroutine( in_file_path, in_file_name );
		}
		
		/// <summary>
		/// Empties only the cache; the current message data stays as it is.
		/// </summary>
		public void clear()
		{
			load_message_data_.Clear();
		}
		

		/////////////////////////////////////////////////////
		
		public string CreateFileName( string in_file_name,
		                              string character_name )
		{
			// キャラ名がからではない場合
			// 語尾に追加
			if( character_name.Length > 0 ){
				// E.g. ("scene01", "hero") gives "scene01_hero"; an empty character name returns
				// the file name unchanged.
				return in_file_name + "_" + character_name;
			}

			return in_file_name;
		}

		/////////////////////////////////////////////////////

		private void loadCoroutine( string in_file_path,
		                            string in_file_name )
		{
			is_load_ = false;

			if( is_test_ == true ){
				// Test mode reads the text file synchronously from the AssetBundle folder under
				// the project data path, so is_load is already true when this returns.
				string path = Application.dataPath + "/AssetBundle/" + in_file_path + in_file_name + ".txt";
				Debug.Log( Application.dataPath + in_file_path + in_file_name );
				current_message_data_.SetParam( File.ReadAllText( path ) );

				is_load_ = true;
			}
			else{
				GameSystem.instance.commondata_loader.Load( in_file_name, loadEndCallback );
			}
		}

		private void loadInAnimCoroutine ( string in_file_path, string in_file_name )
		{
			is_load_ = false;

			if(is_test_ == true)
			{
				string path = Application.dataPath + "/AssetBundle/" + in_file_path + in_file_name + ".txt";
				Debug.Log( Application.dataPath + in_file_path + in_file_name );
				current_message_data_.SetParam( File.ReadAllText( path ) );
			
				is_load_ = true;
			}
			else
			{
				GameSystem.instance.commondata_loader.Load( in_file_name, loadInAnimEndCallback );
			}
		}

		private void loadEndCallback( string in_text )
		{
			// On a failed load the error is logged and the data stays empty. is_load still becomes
			// true, so code waiting on it does not hang.
			if( in_text == null ){
				Debug.LogError( "load message error" );			
			}

			if( in_text != null )
			{
				current_message_data_.SetParam( in_text );
			}

			is_load_ = true;
		}

		private void loadInAnimEndCallback( string in_text )
		{
			if( in_text == null )
			{
				Debug.LogError( "load message error" );
			}

			if( in_text != null )
			{
				current_message_data_.SetParamInAnim( in_text );
			}

			is_load_ = true;
		}
	}
}
