// Stand-in for the app's Azure Mobile Services backend, content web server and push hub.
// Endpoints: /tables/{Name}[/{id}] (GET ?$filter, POST, PATCH, DELETE), /api/{send,userapi,subscriptionapi,applogapi,Agenda},
// /content/*, /help/*, /media/{name} (PUT/POST upload answers the URL, GET, DELETE), /push/register, /push/{installationId},
// /calls/{room}[/join|/leave?user=U].
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.FileProviders;
using Newtonsoft.Json.Linq;

namespace Backend
{
	/// <summary>
	/// Serves one web app whose handlers share a Store, a Push hub and a dictionary of call rooms,
	/// all made anew by each Build. Requests meet, in order, the catalogue rewrite, the content,
	/// help and media folders, and then the routed endpoints. Each table is read from its JSON file
	/// once and then kept in memory under one lock. The whole file is rewritten on every change,
	/// and rows go out as copies through ForReading. Filters are split into tokens and parsed
	/// top-down into a single predicate per request.
	/// </summary>
	public static class Server
	{
		public static async Task Main(string[] pArgs)
		{
			WebApplication lApp = Build(pArgs, null);
			await lApp.RunAsync();
		}

		// Starts the server in-process (tests: pUrl "http://127.0.0.1:0") and returns its base address with a trailing slash.
		public static async Task<(WebApplication App, string BaseAddress)> StartAsync(string pUrl, string pDataFolder)
		{
			// No watching of the config files: each watcher holds one of the user's few inotify instances, and tests start many servers.
			WebApplication lApp = Build(new[] { "--urls", pUrl, "--hostBuilder:reloadConfigOnChange", "false" }, pDataFolder);
			await lApp.StartAsync();
			string lAddress = lApp.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
			return (lApp, lAddress.TrimEnd('/') + "/");
		}

		static WebApplication Build(string[] pArgs, string pDataFolder)
		{
			WebApplicationBuilder lBuilder = WebApplication.CreateBuilder(pArgs);
			lBuilder.Logging.SetMinimumLevel(LogLevel.Warning);
			WebApplication lApp = lBuilder.Build();
			// Data folder: the argument, else --data / DEMENTIA_BACKEND_DATA, else ~/.dementia-backend.
			string lData = pDataFolder ?? lApp.Configuration["data"] ?? Environment.GetEnvironmentVariable("DEMENTIA_BACKEND_DATA")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dementia-backend");
			Store lStore = new Store(lData);
			Push lPush = new Push();
			ConcurrentDictionary<string, List<string>> lRooms = new ConcurrentDictionary<string, List<string>>();

			string lFiles = AppContext.BaseDirectory;
			// The catalogues (content/*.xml) name the server's own files from "~/", written out as the address the client reached.
			lApp.Use(async (context, next) =>
			{
				string lPath = context.Request.Path.Value ?? "";
				string lFile = Path.Combine(lFiles, "content", Path.GetFileName(lPath));
				if (lPath == "/content/" + Path.GetFileName(lPath) && lPath.EndsWith(".xml") && File.Exists(lFile))
				{
					context.Response.ContentType = "text/xml; charset=utf-8";
					await context.Response.WriteAsync(File.ReadAllText(lFile).Replace("~/", context.Request.Scheme + "://" + context.Request.Host + "/content/"));
				}
				else
					await next();
			});
			lApp.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(lFiles, "content")), RequestPath = "/content", ServeUnknownFileTypes = true });
			lApp.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(lFiles, "help")), RequestPath = "/help" });
			Directory.CreateDirectory(Path.Combine(lData, "media"));
			lApp.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(lData, "media")), RequestPath = "/media", ServeUnknownFileTypes = true });
			// Routing after the files, so that a GET of an uploaded file is not taken for the upload endpoint.
			lApp.UseRouting();

			// Tables
			lApp.MapGet("/tables/{table}", (string table, HttpRequest request) =>
			{
				string lFilter = request.Query["$filter"];
				Func<JObject, bool> lMatch = string.IsNullOrEmpty(lFilter) ? (r => true) : new Filter(lFilter).Parse();
				return Json(new JArray(lStore.All(table).Where(lMatch).Select(Tables.ForReading)));
			});
			lApp.MapGet("/tables/{table}/{id}", (string table, string id, HttpRequest request) =>
			{
				if (table == "Account" && Tables.LoginIds.Contains(id))
				{
					// The token a signed-in device keeps for its automatic sign-in.
					request.HttpContext.Response.Headers["x-zumo-auth"] = Guid.NewGuid().ToString("N");
					return Tables.CheckLogin(lStore, id, request.Query);
				}
				JObject lRow = lStore.Find(table, id);
				return lRow == null ? Results.NotFound() : Json(Tables.ForReading(lRow));
			});
			lApp.MapPost("/tables/{table}", async (string table, HttpRequest request) =>
			{
				JObject lRow = JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
				if (table == "Account" && lStore.All("Account").Any(a => Tables.Same(Tables.Get(a, "username"), Tables.Get(lRow, "username"))))
				{
					return Results.Problem("The username is taken.", statusCode: 409);
				}
				if (table == "Chat")
				{
					Tables.Set(lRow, "sent", DateTime.UtcNow);
				}
				JObject lSaved = lStore.Insert(table, lRow);
				return lSaved == null ? Results.Conflict() : Json(Tables.ForReading(lSaved));
			});
			lApp.MapMethods("/tables/{table}/{id}", new[] { "PATCH" }, async (string table, string id, HttpRequest request) =>
			{
				JObject lSaved = lStore.Update(table, id, JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync()));
				return lSaved == null ? Results.NotFound() : Json(Tables.ForReading(lSaved));
			});
			lApp.MapDelete("/tables/{table}/{id}", (string table, string id) => lStore.Delete(table, id) ? Results.Ok() : Results.NotFound());

			// Pictures and sound of the moments
			lApp.MapMethods("/media/{name}", new[] { "PUT", "POST" }, async (string name, HttpRequest request) =>
			{
				using (FileStream lFile = File.Create(Path.Combine(lData, "media", Path.GetFileName(name))))
				{
					await request.Body.CopyToAsync(lFile);
				}
				return Results.Text(request.Scheme + "://" + request.Host + "/media/" + Uri.EscapeDataString(Path.GetFileName(name)));
			});
			lApp.MapDelete("/media/{name}", (string name) =>
			{
				File.Delete(Path.Combine(lData, "media", Path.GetFileName(name)));
				return Results.Ok();
			});

			// Custom APIs
			lApp.MapGet("/api/send", (HttpRequest request) =>
			{
				Dictionary<string, string> lQuery = Apis.RawQuery(request);
				lPush.Send(lQuery.GetValueOrDefault("tags", string.Empty), lQuery.GetValueOrDefault("msg", string.Empty), lQuery.GetValueOrDefault("cmd", string.Empty));
				return Results.Ok();
			});
			lApp.MapGet("/api/userapi", (HttpRequest request) => Apis.RxList(Apis.UserApi(lStore, Apis.RawQuery(request))));
			lApp.MapGet("/api/subscriptionapi", (HttpRequest request) => Apis.RxList(Apis.SubscriptionApi(lStore, Apis.RawQuery(request))));
			lApp.MapPost("/api/subscriptionapi", async (HttpRequest request) =>
			{
				JObject lBody = JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
				return Apis.RxList(Apis.SubscriptionApi(lStore, lBody.Properties().ToDictionary(p => p.Name, p => (string)p.Value)));
			});
			lApp.MapGet("/api/applogapi", (HttpRequest request) =>
			{
				JObject lLog = new JObject();
				foreach (var lPair in Apis.RawQuery(request)) lLog[lPair.Key] = lPair.Value;
				lStore.Insert("Applog", lLog);
				return Results.Ok();
			});
			lApp.MapGet("/api/Agenda", (string userId) => Json(new JArray(lStore.All("Appointment").Where(a => Tables.Get(a, "userId") == userId).Select(Tables.ForReading))));

			// Push: devices register their tags and fetch their queue
			lApp.MapPost("/push/register", async (HttpRequest request) =>
			{
				JObject lBody = JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
				lPush.Register((string)lBody["installationId"], lBody["tags"].Select(t => (string)t).ToArray());
				return Results.Ok();
			});
			lApp.MapGet("/push/{installationId}", (string installationId) => Json(lPush.Drain(installationId)));

			// Call rooms of the video-SDK stand-in
			lApp.MapPost("/calls/{room}/join", (string room, string user) =>
			{
				List<string> lUsers = lRooms.GetOrAdd(room, r => new List<string>());
				lock (lUsers) if (!lUsers.Contains(user)) lUsers.Add(user);
				return Results.Ok();
			});
			lApp.MapPost("/calls/{room}/leave", (string room, string user) =>
			{
				List<string> lUsers = lRooms.GetOrAdd(room, r => new List<string>());
				lock (lUsers) lUsers.Remove(user);
				return Results.Ok();
			});
			lApp.MapGet("/calls/{room}", (string room) =>
			{
				List<string> lUsers = lRooms.GetOrAdd(room, r => new List<string>());
				lock (lUsers) return Results.Json(lUsers.ToArray());
			});
			return lApp;
		}

		static IResult Json(JToken pToken)
		{
			return Results.Text(pToken.ToString(Newtonsoft.Json.Formatting.None), "application/json", Encoding.UTF8);
		}
	}

	// The tables, each a JSON file of rows in the data folder. Field names match case-insensitively.
	public class Store
	{
		readonly string _Folder;
		readonly Dictionary<string, List<JObject>> _Tables = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

		public Store(string pFolder)
		{
			_Folder = pFolder;
			Directory.CreateDirectory(pFolder);
		}

		List<JObject> Rows(string pTable)
		{
			if (!_Tables.TryGetValue(pTable, out List<JObject> lRows))
			{
				string lPath = Path.Combine(_Folder, Path.GetFileName(pTable) + ".json");
				lRows = File.Exists(lPath) ? JArray.Parse(File.ReadAllText(lPath)).Cast<JObject>().ToList() : new List<JObject>();
				_Tables[pTable] = lRows;
			}
			return lRows;
		}

		void Save(string pTable)
		{
			File.WriteAllText(Path.Combine(_Folder, Path.GetFileName(pTable) + ".json"), new JArray(Rows(pTable)).ToString());
		}

		public List<JObject> All(string pTable)
		{
			lock (this) return Rows(pTable).Select(r => (JObject)r.DeepClone()).ToList();
		}

		public JObject Find(string pTable, string pId)
		{
			lock (this) return (JObject)Rows(pTable).FirstOrDefault(r => Tables.Get(r, "id") == pId)?.DeepClone();
		}

		// The server fills id (unless the client chose one), createdAt and updatedAt; null when the id is taken.
		public JObject Insert(string pTable, JObject pRow)
		{
			lock (this)
			{
				string lId = Tables.Get(pRow, "id");
				if (string.IsNullOrEmpty(lId))
				{
					Tables.Set(pRow, "id", lId = Guid.NewGuid().ToString());
				}
				else if (Rows(pTable).Any(r => Tables.Get(r, "id") == lId))
				{
					return null;
				}
				DateTime lNow = DateTime.UtcNow;
				Tables.Set(pRow, "createdAt", lNow);
				pRow["__createdAt"] = lNow;
				Tables.Set(pRow, "updatedAt", lNow);
				Rows(pTable).Add(pRow);
				Save(pTable);
				return (JObject)pRow.DeepClone();
			}
		}

		public JObject Update(string pTable, string pId, JObject pChanges)
		{
			lock (this)
			{
				JObject lRow = Rows(pTable).FirstOrDefault(r => Tables.Get(r, "id") == pId);
				if (lRow == null) return null;
				foreach (JProperty lField in pChanges.Properties())
				{
					if (string.Equals(lField.Name, "id", StringComparison.OrdinalIgnoreCase) || lField.Name.EndsWith("createdAt", StringComparison.OrdinalIgnoreCase)) continue;
					if (pTable == "Account" && string.Equals(lField.Name, "password", StringComparison.OrdinalIgnoreCase) && lField.Value.Type == JTokenType.Null) continue;
					Tables.Set(lRow, lField.Name, lField.Value);
				}
				Tables.Set(lRow, "updatedAt", DateTime.UtcNow);
				Save(pTable);
				return (JObject)lRow.DeepClone();
			}
		}

		public bool Delete(string pTable, string pId)
		{
			lock (this)
			{
				bool lFound = Rows(pTable).RemoveAll(r => Tables.Get(r, "id") == pId) > 0;
				if (lFound) Save(pTable);
				return lFound;
			}
		}
	}

	public static class Tables
	{
		public static readonly string[] LoginIds = { "default", "kt", "tmplogin", "useridinit" };

		public static string Get(JObject pRow, string pName)
		{
			JToken lValue = pRow.GetValue(pName, StringComparison.OrdinalIgnoreCase);
			return (lValue == null || lValue.Type == JTokenType.Null) ? null : (lValue.Type == JTokenType.Date ? ((DateTime)lValue).ToString("o") : lValue.ToString());
		}

		public static void Set(JObject pRow, string pName, JToken pValue)
		{
			JProperty lField = pRow.Properties().FirstOrDefault(p => string.Equals(p.Name, pName, StringComparison.OrdinalIgnoreCase));
			if (lField == null) pRow[pName] = pValue; else lField.Value = pValue;
		}

		public static bool Same(string pA, string pB)
		{
			return pA != null && string.Equals(pA.Trim(), (pB ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
		}

		// Passwords never leave the server.
		public static JObject ForReading(JObject pRow)
		{
			JObject lRow = (JObject)pRow.DeepClone();
			lRow.Properties().Where(p => string.Equals(p.Name, "password", StringComparison.OrdinalIgnoreCase)).ToList().ForEach(p => p.Remove());
			return lRow;
		}

		// The login look-ups: default {user,password}, kt {kt,zorg}, tmplogin {user,password} (temporary accounts), useridinit {userid}.
		public static IResult CheckLogin(Store pStore, string pKind, IQueryCollection pQuery)
		{
			string lUser = pKind == "kt" ? pQuery["kt"] : pKind == "useridinit" ? pQuery["userid"] : pQuery["user"];
			JObject lAccount = pStore.All("Account").Where(a => Same(Get(a, "username"), lUser)).OrderBy(a => Get(a, "createdAt")).LastOrDefault();
			if (lAccount == null && pKind == "useridinit" && pStore.Find("User", lUser) != null)
			{
				// The login named by an existing user's id (temporary patients get theirs from createTempPatient).
				lAccount = pStore.Insert("Account", new JObject { ["username"] = lUser, ["userId"] = lUser });
			}
			if (lAccount == null)
			{
				return Results.Problem("Unknown user.", statusCode: 401);
			}
			if (pKind == "useridinit")
			{
				// A login by user id without password.
				return Results.Text(ForReading(lAccount).ToString(), "application/json");
			}
			string lPassword = pKind == "kt" ? pQuery["zorg"] : pQuery["password"];
			if (Get(lAccount, "password") != lPassword)
			{
				return Results.Problem("Wrong password.", statusCode: 401);
			}
			return Results.Text(ForReading(lAccount).ToString(), "application/json");
		}
	}

	// The custom APIs: parameters as the app sends them (base64 where noted), answers as <rxlist><result>error=N;...</result></rxlist>.
	public static class Apis
	{
		// The app does not URL-encode its base64 values, so a '+' must stay a '+'.
		public static Dictionary<string, string> RawQuery(HttpRequest pRequest)
		{
			Dictionary<string, string> lResult = new Dictionary<string, string>();
			foreach (string lPair in pRequest.QueryString.Value.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int lAt = lPair.IndexOf('=');
				string lKey = Uri.UnescapeDataString(lAt < 0 ? lPair : lPair.Substring(0, lAt));
				lResult[lKey] = lAt < 0 ? string.Empty : Uri.UnescapeDataString(lPair.Substring(lAt + 1));
			}
			return lResult;
		}

		static string Decode(Dictionary<string, string> pQuery, string pName)
		{
			try
			{
				// useCode by username sends its date encoded into the code value ("code=<b64>%26date%3d..."): the value ends at the '&'.
				return Encoding.UTF8.GetString(Convert.FromBase64String(pQuery.GetValueOrDefault(pName, string.Empty).Split('&')[0]));
			}
			catch (FormatException)
			{
				return string.Empty;
			}
		}

		public static IResult RxList(string pResult)
		{
			return Results.Text("<rxlist><result>" + System.Security.SecurityElement.Escape(pResult) + "</result></rxlist>", "text/xml", Encoding.UTF8);
		}

		static JObject AccountOf(Store pStore, string pName)
		{
			return pStore.All("Account").Where(a => Tables.Same(Tables.Get(a, "username"), pName) || Tables.Same(Tables.Get(a, "email"), pName)).LastOrDefault();
		}

		public static string UserApi(Store pStore, Dictionary<string, string> pQuery)
		{
			if (pQuery.ContainsKey("getConfirmUsername"))
			{
				return AccountOf(pStore, Decode(pQuery, "email")) != null ? "error=0;" : "error=404;";
			}
			if (pQuery.ContainsKey("getConfirmCode"))
			{
				string lEmail = Decode(pQuery, "email");
				if (AccountOf(pStore, lEmail) == null) return "error=404;";
				// The code goes out by e-mail: here into the Outbox table.
				pStore.Insert("Outbox", new JObject { ["email"] = lEmail, ["code"] = Random.Shared.Next(100000, 1000000).ToString() });
				return "error=0;";
			}
			if (pQuery.ContainsKey("getConfirmNewPwd"))
			{
				string lEmail = Decode(pQuery, "email");
				JObject lAccount = AccountOf(pStore, lEmail);
				if (lAccount == null) return "error=404;";
				JObject lMail = pStore.All("Outbox").LastOrDefault(m => Tables.Same(Tables.Get(m, "email"), lEmail));
				if (lMail == null || Tables.Get(lMail, "code") != Decode(pQuery, "code").Trim()) return "error=400;";
				pStore.Update("Account", Tables.Get(lAccount, "id"), new JObject { ["password"] = Decode(pQuery, "pwd") });
				pStore.Delete("Outbox", Tables.Get(lMail, "id"));
				return "error=0;";
			}
			if (pQuery.ContainsKey("createTempPatient"))
			{
				string lCarerId = pQuery.GetValueOrDefault("userid", string.Empty);
				JObject lCarer = pStore.Find("User", lCarerId);
				if (lCarer == null) return "error=404;";
				string lId = Guid.NewGuid().ToString();
				string lUniqueId = lId.Replace("-", string.Empty).Substring(0, 12);
				pStore.Insert("User", new JObject { ["id"] = lId, ["uniqueId"] = lUniqueId, ["role"] = "PATIENT", ["name"] = string.Empty, ["isTempAccount"] = true, ["isProef"] = true,
					["mantelzorger"] = lCarerId, ["couplingCode"] = lUniqueId.Substring(0, 8).ToUpper().Insert(4, "-"),
					// The Gravatar of its (empty) e-mail address, as registration gives every user one.
					["profileImage"] = "https://www.gravatar.com/avatar/" + Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Array.Empty<byte>())) });
				pStore.Insert("Account", new JObject { ["username"] = lId, ["userId"] = lId });
				pStore.Insert("Friendship", new JObject { ["user1Id"] = Tables.Get(lCarer, "uniqueId"), ["user2Id"] = lUniqueId });
				pStore.Update("User", lCarerId, new JObject { ["patient"] = lId });
				return "error=0;";
			}
			return "error=400;";
		}

		// useCode / purchasecode / restorepurchase: a code or receipt counts only when the server holds it
		// (Subscriptioncode rows {code, days, usedBy}, Purchase rows {receiptId, days, usedBy}). Nothing is granted otherwise.
		public static string SubscriptionApi(Store pStore, Dictionary<string, string> pQuery)
		{
			JObject lUser = null;
			if (pQuery.ContainsKey("userid"))
			{
				lUser = pStore.Find("User", Decode(pQuery, "userid"));
			}
			else
			{
				JObject lAccount = AccountOf(pStore, Decode(pQuery, "username"));
				string lUserId = lAccount == null ? null : Tables.Get(lAccount, "userId");
				lUser = lUserId == null ? null : pStore.Find("User", lUserId);
			}
			bool lIsCode = pQuery.ContainsKey("useCode");
			if (!lIsCode && !pQuery.ContainsKey("purchasecode") && !pQuery.ContainsKey("restorepurchase")) return "error=400;";
			string lKey = lIsCode ? Decode(pQuery, "code").Replace("-", string.Empty) : Decode(pQuery, "receiptid");
			JObject lHeld = pStore.All(lIsCode ? "Subscriptioncode" : "Purchase").FirstOrDefault(c => Tables.Same(Tables.Get(c, lIsCode ? "code" : "receiptId")?.Replace("-", string.Empty), lKey));
			if (lHeld == null) return "error=405;date=" + lKey + ";";
			if (lUser == null) return "error=404;";
			string lUsedBy = Tables.Get(lHeld, "usedBy");
			if (!string.IsNullOrEmpty(lUsedBy) && (lIsCode || lUsedBy != Tables.Get(lUser, "id"))) return "error=406;date=" + lKey + ";";
			string lValid = Tables.Get(lUser, "validUntil");
			DateTime lFrom = DateTime.UtcNow;
			if (lValid != null && DateTime.TryParse(lValid, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime lOld) && lOld > lFrom) lFrom = lOld;
			DateTime lUntil = string.IsNullOrEmpty(lUsedBy) ? lFrom.AddDays(int.Parse(Tables.Get(lHeld, "days") ?? "0")) : lFrom;
			pStore.Update(lIsCode ? "Subscriptioncode" : "Purchase", Tables.Get(lHeld, "id"), new JObject { ["usedBy"] = Tables.Get(lUser, "id") });
			pStore.Update("User", Tables.Get(lUser, "id"), new JObject { ["validUntil"] = lUntil });
			return "error=0;date=" + lUntil.ToString("R") + ";";
		}
	}

	// The push hub: registrations hold tags; a message goes into the queue of each registration with its tag.
	public class Push
	{
		readonly Dictionary<string, string[]> _Tags = new Dictionary<string, string[]>();
		readonly Dictionary<string, JArray> _Queues = new Dictionary<string, JArray>();

		public void Register(string pInstallationId, string[] pTags)
		{
			lock (this)
			{
				_Tags[pInstallationId] = pTags;
				if (!_Queues.ContainsKey(pInstallationId)) _Queues[pInstallationId] = new JArray();
			}
		}

		public void Send(string pTag, string pMessage, string pCmd)
		{
			lock (this)
			{
				foreach (var lPair in _Tags.Where(t => t.Value.Contains(pTag)))
				{
					_Queues[lPair.Key].Add(new JObject { ["message"] = pMessage, ["cmd"] = pCmd });
				}
			}
		}

		public JArray Drain(string pInstallationId)
		{
			lock (this)
			{
				JArray lQueue = _Queues.GetValueOrDefault(pInstallationId) ?? new JArray();
				_Queues[pInstallationId] = new JArray();
				return lQueue;
			}
		}
	}

	// The OData $filter subset: eq ne lt le gt ge, and or not (any case), parentheses, 'text', numbers,
	// true/false/null, datetime'...'; field names match case-insensitively.
	public class Filter
	{
		readonly List<string> _Tokens = new List<string>();
		int _At;

		public Filter(string pText)
		{
			for (int i = 0; i < pText.Length;)
			{
				char c = pText[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				int lStart = i;
				if (c == '(' || c == ')') i++;
				else if (c == '\'')
				{
					for (i++; i < pText.Length; i++)
					{
						if (pText[i] == '\'' && (i + 1 >= pText.Length || pText[i + 1] != '\'')) break;
						if (pText[i] == '\'') i++;
					}
					i++;
				}
				else
				{
					while (i < pText.Length && !char.IsWhiteSpace(pText[i]) && pText[i] != '(' && pText[i] != ')')
					{
						if (pText[i] == '\'') { i = pText.IndexOf('\'', i + 1) + 1; break; }
						i++;
					}
				}
				_Tokens.Add(pText.Substring(lStart, i - lStart));
			}
		}

		string Peek() { return _At < _Tokens.Count ? _Tokens[_At] : null; }
		string Next() { return _At < _Tokens.Count ? _Tokens[_At++] : throw new FormatException("Unexpected end of filter."); }
		bool Is(string pWord) { return string.Equals(Peek(), pWord, StringComparison.OrdinalIgnoreCase); }

		public Func<JObject, bool> Parse()
		{
			Func<JObject, bool> lResult = Or();
			if (Peek() != null) throw new FormatException("Unexpected '" + Peek() + "' in filter.");
			return lResult;
		}

		Func<JObject, bool> Or()
		{
			Func<JObject, bool> lLeft = And();
			while (Is("or")) { Next(); Func<JObject, bool> a = lLeft, b = And(); lLeft = r => a(r) || b(r); }
			return lLeft;
		}

		Func<JObject, bool> And()
		{
			Func<JObject, bool> lLeft = Unary();
			while (Is("and")) { Next(); Func<JObject, bool> a = lLeft, b = Unary(); lLeft = r => a(r) && b(r); }
			return lLeft;
		}

		Func<JObject, bool> Unary()
		{
			if (Is("not")) { Next(); Func<JObject, bool> a = Unary(); return r => !a(r); }
			if (Is("("))
			{
				Next();
				Func<JObject, bool> lInner = Or();
				if (Next() != ")") throw new FormatException("Missing ')' in filter.");
				return lInner;
			}
			Func<JObject, JToken> lLeft = Operand();
			string lOp = Next().ToLowerInvariant();
			Func<JObject, JToken> lRight = Operand();
			return r =>
			{
				int? lCompare = Compare(lLeft(r), lRight(r));
				switch (lOp)
				{
					case "eq": return lCompare == 0;
					case "ne": return lCompare != 0;
					case "lt": return lCompare < 0;
					case "le": return lCompare <= 0;
					case "gt": return lCompare > 0;
					case "ge": return lCompare >= 0;
					default: throw new FormatException("Unknown operator '" + lOp + "'.");
				}
			};
		}

		Func<JObject, JToken> Operand()
		{
			string lToken = Next();
			if (lToken.StartsWith("'")) { JToken lText = lToken.Substring(1, lToken.Length - 2).Replace("''", "'"); return r => lText; }
			if (lToken.StartsWith("datetime'", StringComparison.OrdinalIgnoreCase)) { JToken lDate = DateTime.Parse(lToken.Substring(9).TrimEnd('\''), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); return r => lDate; }
			if (lToken == "true") return r => true;
			if (lToken == "false") return r => false;
			if (lToken == "null") return r => JValue.CreateNull();
			if (double.TryParse(lToken.TrimEnd('m', 'd', 'f', 'L'), NumberStyles.Float, CultureInfo.InvariantCulture, out double lNumber)) return r => lNumber;
			return r => r.GetValue(lToken, StringComparison.OrdinalIgnoreCase) ?? JValue.CreateNull();
		}

		// null when the two cannot be ordered; eq/ne still work on null (a null only equals a null).
		static int? Compare(JToken pA, JToken pB)
		{
			bool lNullA = pA.Type == JTokenType.Null, lNullB = pB.Type == JTokenType.Null;
			if (lNullA || lNullB) return (lNullA && lNullB) ? 0 : (int?)null;
			if (IsNumber(pA) && IsNumber(pB)) return ((double)pA).CompareTo((double)pB);
			if (pA.Type == JTokenType.Boolean || pB.Type == JTokenType.Boolean) return string.Equals(pA.ToString(), pB.ToString(), StringComparison.OrdinalIgnoreCase) ? 0 : 1;
			if (ToDate(pA) is DateTime lA && ToDate(pB) is DateTime lB && (pA.Type == JTokenType.Date || pB.Type == JTokenType.Date)) return lA.CompareTo(lB);
			return string.CompareOrdinal(pA.ToString(), pB.ToString());
		}

		static bool IsNumber(JToken pToken) { return pToken.Type == JTokenType.Integer || pToken.Type == JTokenType.Float; }

		static DateTime? ToDate(JToken pToken)
		{
			if (pToken.Type == JTokenType.Date) return ((DateTime)pToken).ToUniversalTime();
			return DateTime.TryParse(pToken.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime lDate) ? lDate : null;
		}
	}
}
