// Stand-in for the game's redeem-code server: answers POST pocket_catcher/redeem_code_resource/create/ with the code's drop table from codes.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

class Program
{
	static int Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Resources/Data/data.json");
		if (args.Length == 0 && !File.Exists(dataPath))
		{
			dataPath = "Resources/Data/data.json";
		}
		JsonNode data = JsonNode.Parse(File.ReadAllText(dataPath));

		string link = null;
		foreach (JsonNode tuning in data["gameTuning"].AsArray())
		{
			if ((string)tuning["key"] == "redeem_code_resource")
			{
				link = (string)tuning["value"];
			}
		}
		var baseUri = new Uri(link);
		string endpoint = baseUri.AbsolutePath + "pocket_catcher/redeem_code_resource/create/";

		// Kupimon drops name their monster; fill in its id from the game data.
		var monsterIds = new Dictionary<string, int>();
		foreach (JsonNode monster in data["monsters"].AsArray())
		{
			monsterIds[(string)monster["internalName"]] = (int)monster["id"];
		}
		var codes = new Dictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase);
		foreach (var code in JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "codes.json"))).AsObject())
		{
			foreach (JsonNode drop in code.Value["drops"].AsArray())
			{
				if ((string)drop["type"] == "Kupimon")
				{
					int id;
					if (!monsterIds.TryGetValue((string)drop["item"], out id))
					{
						Console.Error.WriteLine("code " + code.Key + ": no monster " + drop["item"] + " in " + dataPath);
					}
					drop["itemId"] = id;
				}
			}
			codes[code.Key] = code.Value;
		}
		var redeemed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		var listener = new HttpListener();
		string url = "http://127.0.0.1:" + baseUri.Port + baseUri.AbsolutePath;
		listener.Prefixes.Add(url);
		listener.Prefixes.Add("http://localhost:" + baseUri.Port + baseUri.AbsolutePath);
		listener.Start();
		Console.WriteLine("listening on " + url);

		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			HttpListenerResponse response = context.Response;
			if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != endpoint)
			{
				response.StatusCode = 404;
				response.Close();
				continue;
			}

			string code = null;
			try
			{
				code = (string)JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())["code"];
			}
			catch (Exception) { }

			var answer = new JsonObject();
			if (code == null || !codes.ContainsKey(code))
			{
				answer["status"] = "ERROR";
				answer["statusCode"] = "NOT_FOUND";
				answer["message"] = "Code not found.";
			}
			else if (!redeemed.Add(code))
			{
				answer["status"] = "ERROR";
				answer["statusCode"] = "MAX_REDEEM_COUNT";
				answer["message"] = "Code already redeemed.";
			}
			else
			{
				answer["status"] = "OK";
				answer["statusCode"] = "OK";
				answer["message"] = "Code redeemed.";
				answer["dropTable"] = codes[code].DeepClone();
			}
			Console.WriteLine("redeem " + code + ": " + answer["statusCode"]);

			byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			response.ContentType = "application/json";
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
