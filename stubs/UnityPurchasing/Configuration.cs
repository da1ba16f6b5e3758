// Stand-in for Unity IAP (UnityEngine.Purchasing) configuration: ConfigurationBuilder, StandardPurchasingModule, IDs, GooglePlay, IGooglePlayConfiguration.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public interface IStoreConfiguration
	{
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	/// <summary>
	/// ストアごとの商品ID
	/// </summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private Dictionary<string, string> ids_ = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				ids_[store] = id;
			}
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return ids_.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class StandardPurchasingModule : IPurchasingModule, IGooglePlayConfiguration
	{
		private static StandardPurchasingModule instance_;

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		internal string public_key_;

		public static StandardPurchasingModule Instance()
		{
			if (instance_ == null)
			{
				instance_ = new StandardPurchasingModule();
			}
			return instance_;
		}

		public void SetPublicKey(string key)
		{
			public_key_ = key;
		}
	}

	public class ConfigurationBuilder
	{
		internal IPurchasingModule module_;
		internal List<ProductDefinition> products_ = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			ConfigurationBuilder builder = new ConfigurationBuilder();
			builder.module_ = module;
			return builder;
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)module_;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs store_ids)
		{
			ProductDefinition definition = new ProductDefinition();
			definition.id = id;
			definition.storeSpecificId = id;
			// Only the GooglePlay entry is read, so the product gets its Google Play id whatever
			// store runs, or keeps its plain id when there is none. Unity IAP uses the entry for
			// the store in use.
			foreach (KeyValuePair<string, string> store_id in store_ids)
			{
				if (store_id.Key == GooglePlay.Name)
				{
					definition.storeSpecificId = store_id.Value;
				}
			}
			definition.type = type;
			products_.Add(definition);
			return this;
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	/// <summary>
	/// 課金モジュール
	/// </summary>
	public interface IPurchasingModule
	{
	}
}
