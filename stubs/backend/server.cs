// Stand-in for the app's web services (not the real server): an in-memory HTTP server on 127.0.0.1.
// A request for https://HOST/PATH?QUERY arrives as http://127.0.0.1:PORT/HOST/PATH?QUERY; a password
// comes in a posted form, never in the query.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class server
{
	public class account
	{
		public int id;
		public string pseudo, email, pass, facebook, lg, platform;
		public float coef, weight, height, weighttarget;
		public int age;
		public List<string> history = new List<string>();
		public bool pro;
	}

	public class tracker
	{
		public int id;
		public string idp, ids, val;
		public bool over;
	}

	const string pngbase64 = "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAIAAAAlC+aJAAAAS0lEQVR42u3PMQ0AAAwDoPo33UrYvQQckD4XAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAYHLAMpT0sIcNbcEAAAAAElFTkSuQmCC";
	static readonly byte[] png = Convert.FromBase64String(pngbase64); // blank white 64x64
	static readonly byte[] video = Encoding.ASCII.GetBytes("placeholder video");
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public int port;
	readonly object sync = new object();
	public readonly List<account> accounts = new List<account>();
	public readonly List<tracker> trackers = new List<tracker>();
	public readonly List<string[]> answers = new List<string[]>();   // playerid, question, answer
	public readonly List<string[]> campaigns = new List<string[]>(); // email, event
	readonly List<string[]> foods = new List<string[]>();     // english, french, kcal
	HttpListener listener;
	Thread loop;

	public server(int port)
	{
		this.port = port;
		loadfoods();
	}

	public static int freeport()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	public void start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		loop = new Thread(run) { IsBackground = true, Name = "backend" };
		loop.Start();
	}

	public void stop()
	{
		HttpListener l = listener;
		listener = null;
		if (l != null) { try { l.Close(); } catch (Exception) { } }
		if (loop != null && loop != Thread.CurrentThread) loop.Join(2000);
		loop = null;
	}

	public void setpro(int id, bool pro)
	{
		lock (sync) { account a = find(id); if (a != null) a.pro = pro; }
	}

	void run()
	{
		HttpListener l = listener;
		while (l != null && l.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); } catch (Exception) { break; }
			ThreadPool.QueueUserWorkItem(_ => serve(ctx));
		}
	}

	void serve(HttpListenerContext ctx)
	{
		try
		{
			string raw = ctx.Request.RawUrl ?? "/";
			int q = raw.IndexOf('?');
			string path = (q < 0 ? raw : raw.Substring(0, q)).TrimStart('/');
			query args = parse(q < 0 ? "" : raw.Substring(q + 1));
			query form = parse(new StreamReader(ctx.Request.InputStream).ReadToEnd());
			byte[] body; string type = "text/plain; charset=utf-8"; int status = 200;
			if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase) && (path.StartsWith("media.example/images/") || path.StartsWith("cdn.example/101fitnessrecipes/"))
				|| path.StartsWith("graph.facebook.com/") && path.EndsWith("/picture") && path.Split('/').Length == 3)
			{ body = png; type = "image/png"; }
			else if (path.StartsWith("media.example/videoshort/") && path.Length > "media.example/videoshort/".Length)
			{ body = video; type = "video/mp4"; }
			else
			{
				string text;
				lock (sync) text = answer(path, args, form);
				if (text == null) { text = "not found"; status = 404; }
				body = Encoding.UTF8.GetBytes(text);
			}
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}
		catch (Exception) { try { ctx.Response.Abort(); } catch (Exception) { } }
	}

	// Text answers; null means unknown path (404). Called under the lock.
	string answer(string path, query a, query form)
	{
		const string b = "backend.example/101fitness/2_2/";
		switch (path)
		{
			case b + "101registeremailandguest2_2.php":
			{
				string email = a["email"].Trim();
				if (a["pseudo"].Trim() == "") return "-2";
				if (email != "0" && byemail(email) != null) return "-1";
				account n = create(a, email);
				n.pass = form["pass"];
				return str(n.id);
			}
			case b + "101registerviafb2_2.php":
			{
				account f = byfb(a["facebook"]);
				if (f != null) return str(f.id);
				account n = create(a, a["email"].Trim());
				n.facebook = a["facebook"].Trim();
				return str(n.id);
			}
			case b + "101loginviafb2_2.php":
			{
				account f = byfb(a["idfb"]);
				if (f == null) return "-1";
				return string.Join(",", str(f.id), str(f.coef), str(f.weight), str(f.height), str(f.age), str(points(f)), history(f), str(f.weighttarget));
			}
			case b + "101fitnesslogin2_3.php":
			{
				account f = byemail(a["email"].Trim());
				if (f == null || f.pass == null || f.pass != form["pass"]) return "0";
				return string.Join("&", str(f.id), f.pro ? "1" : "0", f.pseudo, str(f.coef), str(round(f.weight)), str(round(f.height)),
					str(f.age), str(points(f)), str(f.weighttarget), history(f));
			}
			case b + "isprov222.php":
			{
				account f = find(integer(a["idp"]));
				return f == null ? "0@0" : (f.pro ? "1" : "0") + "@" + history(f);
			}
			case b + "savehistory.php":
			{
				account f = find(integer(a["idp"]));
				if (f == null) return "-1";
				f.history = new List<string>(a["history"].Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries));
				return "1";
			}
			case b + "101fitnessupdatetargetweight2_2.php":
			{
				account f = find(integer(a["id"]));
				if (f == null) return "-1";
				f.weighttarget = number(a["weight"]);
				return "1";
			}
			case "api." + b + "101fitnessupdateinfo2_2.php":
			{
				account f = find(integer(a["id"]));
				if (f == null) return "-1";
				f.weight = number(a["weight"]); f.height = number(a["height"]); f.age = integer(a["age"]);
				return "1";
			}
			case b + "answerquestion.php":
				answers.Add(new[] { a["playerid"], a["question"], a["answer"] });
				return "1";
			case b + "activecampaign.php":
				campaigns.Add(new[] { a["email"], a["event"] });
				return "1";
			case "api." + b + "101fitness_search_nutrition2_2.php":
				return search(a["lg"].Trim(), a["search"].Trim());
			case "tracker.example/sessions/startsession.php":
			{
				tracker t = new tracker { id = trackers.Count + 1, idp = a["idp"], ids = a["ids"], val = "" };
				trackers.Add(t);
				return str(t.id);
			}
			case "tracker.example/sessions/majsession.php":
			{
				tracker t = trackerof(a["ids"]);
				if (t == null) return "-1";
				t.val = a["val"];
				return "1";
			}
			case "tracker.example/sessions/sessionover.php":
			{
				tracker t = trackerof(a["ids"]);
				if (t == null) return "-1";
				t.over = true;
				return "1";
			}
			case "timeserver.example/gettime.php":
				return DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm:ss", inv);
		}
		return null;
	}

	account create(query a, string email)
	{
		account n = new account
		{
			id = accounts.Count + 1, pseudo = a["pseudo"].Trim(), email = email, lg = a["lg"], platform = a["platform"],
			coef = number(a["coef"]), weight = number(a["weight"]), height = number(a["height"]),
			age = integer(a["age"]), weighttarget = number(a["weighttarget"]),
		};
		accounts.Add(n);
		return n;
	}

	string search(string lg, string text)
	{
		if (text == "" || (lg != "0" && lg != "1")) return "-1";
		int col = lg == "0" ? 0 : 1;
		List<string> hits = new List<string>();
		foreach (string[] f in foods)
			if (hits.Count < 20 && f[col].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
				hits.Add(f[col] + "}" + f[2] + " kcal");
		return hits.Count == 0 ? "0" : string.Join("?", hits);
	}

	void loadfoods()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "foods.tsv");
		if (!File.Exists(file)) file = Path.Combine(Path.GetDirectoryName(typeof(server).Assembly.Location) ?? "", "foods.tsv");
		if (!File.Exists(file)) return;
		string[] lines = File.ReadAllLines(file, Encoding.UTF8);
		for (int i = 1; i < lines.Length; i++)
		{
			string[] c = lines[i].Split('\t');
			if (c.Length >= 3 && c[0].Trim() != "") foods.Add(new[] { c[0].Trim(), c[1].Trim(), c[2].Trim() });
		}
	}

	account find(int id) { return accounts.Find(x => x.id == id); }
	account byemail(string email) { return email == "" || email == "0" ? null : accounts.Find(x => string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase)); }
	account byfb(string fb) { fb = fb.Trim(); return fb == "" ? null : accounts.Find(x => x.facebook == fb); }
	tracker trackerof(string ids) { int id = integer(ids); return trackers.Find(x => x.id == id); }

	static int points(account a)
	{
		int total = 0;
		foreach (string e in a.history)
		{
			string[] f = e.Split('&');
			int seconds;
			if (f.Length >= 3 && int.TryParse(f[2].Trim(), NumberStyles.Integer, inv, out seconds)) total += 10 + seconds / 60;
		}
		return total;
	}

	static string history(account a) { return a.history.Count == 0 ? "0" : string.Join("#", a.history); }

	static query parse(string raw)
	{
		query d = new query();
		foreach (string part in raw.Split('&'))
		{
			if (part == "") continue;
			int eq = part.IndexOf('=');
			string k = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
			d[k] = WebUtility.UrlDecode(eq < 0 ? "" : part.Substring(eq + 1));
		}
		return d;
	}

	// Decoded query parameters; a missing one reads as an empty string.
	class query
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.Ordinal);
		public string this[string k]
		{
			get { string v; return values.TryGetValue(k, out v) ? v : ""; }
			set { if (!values.ContainsKey(k)) values[k] = value; }
		}
	}

	static float number(string s)
	{
		float f;
		return float.TryParse(s.Trim(), NumberStyles.Float, inv, out f) ? f : 0f;
	}

	static int integer(string s) { return round(number(s)); }
	static int round(float f) { return (int)Math.Round(f, MidpointRounding.AwayFromZero); }
	static string str(int i) { return i.ToString(inv); }
	static string str(float f) { return f.ToString(inv); }
}
