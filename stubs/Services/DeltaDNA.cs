// Stand-in for the deltaDNA analytics SDK: logs the recorded events; engagements answer with no parameters.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
	public class Singleton<T> where T : class, new()
	{
		static T instance;

		public static T Instance
		{
			get { return instance ?? (instance = new T()); }
		}
	}

	public class DDNA : Singleton<DDNA>
	{
		public bool HasStarted { get; private set; }

		public void StartSDK()
		{
			HasStarted = true;
			Debug.Log("DDNA started");
		}

		public void RecordEvent(GameEvent gameEvent)
		{
			if (!HasStarted)
			{
				Debug.Log("DDNA not started, event " + gameEvent.name + " dropped");
				return;
			}
			Debug.Log("DDNA event " + gameEvent.name + " " + gameEvent.parameters);
		}

		public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
		{
			// The callback runs at once, before RequestEngagement returns; the real SDK answers
			// later, after a network request.
			callback(new Dictionary<string, object> { { "decisionPoint", engagement.decisionPoint } });
		}
	}

	public class Engagement
	{
		public string decisionPoint { get; private set; }

		public Engagement(string decisionPoint)
		{
			this.decisionPoint = decisionPoint;
		}
	}

	public class Params
	{
		protected Dictionary<string, object> values = new Dictionary<string, object>();

		public Params AddParam(string key, object value)
		{
			values[key] = value;
			return this;
		}

		public Dictionary<string, object> AsDictionary()
		{
			var dict = new Dictionary<string, object>();
			foreach (var pair in values)
			{
				dict[pair.Key] = pair.Value is Params ? ((Params)pair.Value).AsDictionary() : pair.Value;
			}
			return dict;
		}

		public override string ToString()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(AsDictionary());
		}
	}

	public class GameEvent
	{
		public string name { get; private set; }
		public Params parameters { get; private set; }

		public GameEvent(string name)
		{
			this.name = name;
			parameters = new Params();
		}

		public GameEvent AddParam(string key, object value)
		{
			parameters.AddParam(key, value);
			return this;
		}
	}

	public class Product : Params
	{
		static readonly string[] noDecimals = { "BIF", "CLP", "DJF", "GNF", "ISK", "JPY", "KMF", "KRW", "PYG", "RWF", "UGX", "UYI", "VND", "VUV", "XAF", "XOF", "XPF" };
		static readonly string[] threeDecimals = { "BHD", "IQD", "JOD", "KWD", "LYD", "OMR", "TND" };

		public Product AddVirtualCurrency(string name, string type, int amount)
		{
			if (!values.ContainsKey("virtualCurrencies"))
			{
				values["virtualCurrencies"] = new List<object>();
			}
			((List<object>)values["virtualCurrencies"]).Add(new Dictionary<string, object> {
				{ "virtualCurrency", new Dictionary<string, object> {
					{ "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } } } });
			return this;
		}

		public Product SetRealCurrency(string type, int amount)
		{
			values["realCurrency"] = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
			return this;
		}

		// The value in the currency's minor units (cents for USD, yen for JPY).
		public static int ConvertCurrency(string code, decimal value)
		{
			int decimals = Array.IndexOf(noDecimals, code) >= 0 ? 0 : Array.IndexOf(threeDecimals, code) >= 0 ? 3 : 2;
			for (int i = 0; i < decimals; i++)
			{
				value *= 10;
			}
			return decimal.ToInt32(Math.Round(value));
		}
	}
}
