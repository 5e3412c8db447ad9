// Stand-in for the SoundCloud API and login servers: a local HTTP server on 127.0.0.1 serving from its own store, which the host fills.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

public class SoundCloudServer
{
	public class User
	{
		public int id, followers, followings;
		public string username, password, permalink, country = "", city = "", description = "", avatar_url = "";
	}

	public class Track
	{
		public int id, userId, duration;
		public string title, genre = "", permalink;
		public bool streamable = true, downloadable;
		public byte[] audio = new byte[0];
	}

	public class Playlist
	{
		public int id, userId;
		public string permalink;
		public List<int> tracks = new List<int>();
	}

	public readonly List<User> users = new List<User>();
	public readonly List<Track> tracks = new List<Track>();
	public readonly List<Playlist> playlists = new List<Playlist>();
	readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
	readonly HttpListener listener = new HttpListener();
	public readonly string address;

	static SoundCloudServer current;

	// Starts a server with an empty store; the API's and the login site's addresses lead to it.
	public static SoundCloudServer Start ()
	{
		if (current == null) {
			WebRequest.RegisterPrefix("https://api.soundcloud.com/", new Creator());
			WebRequest.RegisterPrefix("https://soundcloud.com/", new Creator());
		} else current.listener.Stop();
		current = new SoundCloudServer();
		return current;
	}

	class Creator : IWebRequestCreate
	{
		public WebRequest Create (Uri uri) { return WebRequest.CreateDefault(new Uri(current.address + uri.PathAndQuery.TrimStart('/'))); }
	}

	SoundCloudServer ()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(address);
		listener.Start();
		listener.BeginGetContext(OnRequest, null);
	}

	void OnRequest (IAsyncResult result)
	{
		HttpListenerContext context;
		try { context = listener.EndGetContext(result); } catch (Exception) { return; }
		listener.BeginGetContext(OnRequest, null);
		var response = context.Response;
		try {
			lock (this) Handle(context.Request, response);
		}
		catch (Exception e) { Reply(response, 500, e.Message); }
	}

	void Handle (HttpListenerRequest request, HttpListenerResponse response)
	{
		string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
		var query = request.QueryString;
		int id = path.Length > 1 && int.TryParse(path[1], out var n) ? n : -1;
		// Only oauth_token is read, and reads with neither a token nor a client_id are still
		// answered, while the real API refuses them.
		User me = query["oauth_token"] != null && tokens.TryGetValue(query["oauth_token"], out var uid) ? users.Find(u => u.id == uid) : null;
		string list = path.Length > 2 ? path[2] : path.Length > 1 && path[0] == "me" ? path[1] : null;

		if (request.HttpMethod == "POST" && path[0] == "connect") {
			var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
			var user = users.Find(u => u.username == form["username"] && u.password == form["password"]);
			if (user == null) { Reply(response, 200, "<html>Invalid username or password</html>"); return; }
			string token = "token-" + Guid.NewGuid().ToString("N");
			tokens[token] = user.id;
			Redirect(response, form["redirect_uri"] + "#access_token=" + token + "&scope=non-expiring");
		}
		else if (request.HttpMethod == "POST" && path[0] == "tracks") {
			if (me == null) { Reply(response, 401, "{\"error\":\"unauthorized\"}"); return; }
			var parts = Multipart(request);
			var track = new Track { id = tracks.Select(t => t.id).DefaultIfEmpty(0).Max() + 1, userId = me.id, title = Encoding.UTF8.GetString(parts["title"]), audio = parts["asset_data"] };
			track.permalink = "https://soundcloud.com/" + me.permalink + "/" + track.title.ToLowerInvariant().Replace(' ', '-');
			tracks.Add(track);
			Reply(response, 201, TrackJson(track));
		}
		else if (path[0] == "me" && me == null) Reply(response, 401, "{\"error\":\"unauthorized\"}");
		else if (path[0] == "me" || path[0] == "users") {
			var user = path[0] == "me" ? me : users.Find(u => u.id == id);
			if (user == null) NotFound(response);
			else if (list == "tracks") Reply(response, 200, "[" + string.Join(",", tracks.Where(t => t.userId == user.id).Select(TrackJson)) + "]");
			else if (list == "playlists") Reply(response, 200, "[" + string.Join(",", playlists.Where(p => p.userId == user.id).Select(PlaylistJson)) + "]");
			else Reply(response, 200, UserJson(user));
		}
		else if (path[0] == "tracks" && tracks.Exists(t => t.id == id)) {
			var track = tracks.Find(t => t.id == id);
			if (list == "stream") Redirect(response, address + "audio/" + id);
			else Reply(response, 200, TrackJson(track));
		}
		else if (path[0] == "audio" && tracks.Exists(t => t.id == id)) {
			response.ContentType = "audio/mpeg";
			response.Close(tracks.Find(t => t.id == id).audio, false);
		}
		else if (path[0] == "playlists" && playlists.Exists(p => p.id == id)) Reply(response, 200, PlaylistJson(playlists.Find(p => p.id == id)));
		else if (path[0] == "resolve") {
			string url = query["url"];
			var t = tracks.Find(x => x.permalink == url);
			var u = users.Find(x => "https://soundcloud.com/" + x.permalink == url);
			var p = playlists.Find(x => x.permalink == url);
			if (t != null) Redirect(response, "https://api.soundcloud.com/tracks/" + t.id);
			else if (u != null) Redirect(response, "https://api.soundcloud.com/users/" + u.id);
			else if (p != null) Redirect(response, "https://api.soundcloud.com/playlists/" + p.id);
			else NotFound(response);
		}
		else NotFound(response);
	}

	// The multipart form's fields by name.
	static Dictionary<string, byte[]> Multipart (HttpListenerRequest request)
	{
		var body = new MemoryStream();
		request.InputStream.CopyTo(body);
		string text = Encoding.Latin1.GetString(body.ToArray());
		string boundary = "--" + request.ContentType.Split("boundary=")[1];
		var fields = new Dictionary<string, byte[]>();
		foreach (var part in text.Split(boundary).Skip(1).Where(p => p.Contains("\r\n\r\n"))) {
			int start = part.IndexOf("\r\n\r\n") + 4;
			string name = part.Split("name=\"")[1].Split('"')[0];
			fields[name] = Encoding.Latin1.GetBytes(part.Substring(start, part.Length - start - 2));
		}
		return fields;
	}

	static void Reply (HttpListenerResponse response, int status, string body)
	{
		response.StatusCode = status;
		response.ContentType = "application/json; charset=utf-8";
		response.Close(Encoding.UTF8.GetBytes(body), false);
	}

	static void Redirect (HttpListenerResponse response, string location)
	{
		response.StatusCode = 302;
		response.RedirectLocation = location;
		response.Close(Encoding.UTF8.GetBytes("<html>You are being redirected.</html>"), false);
	}

	static void NotFound (HttpListenerResponse response) { Reply(response, 404, "{\"error\":\"404 - Not Found\"}"); }

	static string Q (string s) { return "\"" + s + "\""; }

	// Field names and order as the API writes them.
	string UserJson (User u)
	{
		return "{\"avatar_url\":" + Q(u.avatar_url) + ",\"city\":" + Q(u.city) + ",\"country\":" + Q(u.country) +
			",\"description\":" + Q(u.description) + ",\"followers_count\":" + u.followers + ",\"followings_count\":" + u.followings +
			",\"id\":" + u.id + ",\"kind\":\"user\",\"permalink_url\":" + Q("https://soundcloud.com/" + u.permalink) +
			",\"playlist_count\":" + playlists.Count(p => p.userId == u.id) + ",\"track_count\":" + tracks.Count(t => t.userId == u.id) +
			",\"uri\":" + Q("https://api.soundcloud.com/users/" + u.id) + ",\"username\":" + Q(u.username) + "}";
	}

	static string TrackJson (Track t)
	{
		string api = "https://api.soundcloud.com/tracks/" + t.id;
		// download_url is listed, but no route here answers it, so it gives 404 even for a
		// downloadable track, where the real API serves the file.
		return "{\"kind\":\"track\",\"id\":" + t.id + ",\"user_id\":" + t.userId + ",\"duration\":" + t.duration +
			",\"streamable\":" + (t.streamable ? "true" : "false") + ",\"downloadable\":" + (t.downloadable ? "true" : "false") +
			",\"genre\":" + Q(t.genre) + ",\"title\":" + Q(t.title) + ",\"permalink_url\":" + Q(t.permalink) +
			",\"waveform_url\":" + Q("https://wave.sndcdn.com/" + t.id + "_m.png") + ",\"stream_url\":" + Q(api + "/stream") +
			",\"download_url\":" + Q(api + "/download") + ",\"monetization_model\":\"NOT_APPLICABLE\"}";
	}

	string PlaylistJson (Playlist p)
	{
		var items = p.tracks.Select(id => tracks.Find(t => t.id == id)).Where(t => t != null).ToList();
		return "{\"duration\":" + items.Sum(t => t.duration) + ",\"id\":" + p.id + ",\"kind\":\"playlist\",\"permalink_url\":" + Q(p.permalink) +
			",\"tracks\":[" + string.Join(",", items.Select(TrackJson)) + "],\"user\":{\"id\":" + p.userId + ",\"kind\":\"user\"},\"embeddable_by\":\"all\"}";
	}
}
