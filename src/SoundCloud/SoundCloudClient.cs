/*
 * Fetches users, tracks and playlists from the SoundCloud HTTP API, pulls fields out of the
 * returned JSON by plain text search between marker strings, and signs a user in to obtain an
 * access token. Start must run first, because it builds the single static Request that every fetch
 * goes through, including the stream URL lookup and Resolve. Login stores the token in the static
 * AccessToken, which Me and the uploader then append to their requests. User parsing hands its
 * track and playlist responses to the nested Parse methods, and all of them share the Substring
 * and Substrings helpers at the bottom. Any parse failure is logged and replaced by an empty
 * object with blank strings, zero counts and empty arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SoundCloud
{
    public class SoundCloudClient : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector; Start passes it to the request object, and Resolve and Login also
        /// put it straight into their query strings.
        /// </summary>
        public string ClientId;
        /// <summary>
        /// Passed only to the SoundCloudRequest constructor, which keeps it in a static field.
        /// </summary>
        public string ClientSecret;
        /// <summary>
        /// Shared by every nested class; it stays null until Start runs, so any static fetch made
        /// before that throws NullReferenceException.
        /// </summary>
        public static SoundCloudRequest Request;
        /// <summary>
        /// Empty until Login succeeds; before that, Me and the uploader send an empty oauth_token.
        /// </summary>
        public static string AccessToken = string.Empty;

        /// <summary>
        /// Read-only snapshot of one profile with its tracks and playlists; the constructor is
        /// private, so instances come only from Me, GetUser, Parse or the empty fallback.
        /// </summary>
        public class SoundCloudUser : MonoBehaviour
        {
            private int _followers;
            private int _followings;
            private string _profileUri;
            private string _avatarUri;
            private string _fullName;
            private string _country;
            private string _city;
            private string _description;
            private SoundCloudTrack[] _tracks;
            private SoundCloudPlaylist[] _playlists;

            private SoundCloudUser(string fullName, string country, string city, string description, string avatarUrl, string profileUrl, int followersCount, int followingsCount, SoundCloudTrack[] tracks, SoundCloudPlaylist[] playlists)
            {
                _fullName = fullName;
                _country = country;
                _city = city;
                _description = description;
                _avatarUri = avatarUrl;
                _profileUri = profileUrl;
                _followers = followersCount;
                _followings = followingsCount;
                _tracks = tracks;
                _playlists = playlists;
            }


            /// <summary>
            /// Each read makes three blocking requests in turn with the access token and parses
            /// them together, so reading the property twice repeats all three requests.
            /// </summary>
            public static SoundCloudUser Me
            {
                get
                {
                    // The order matters: Parse reads index 0 as the profile, index 1 as the track
                    // list and index 2 as the playlist list.
                    var raw = new[]
                    {
                        Request.GetRequest("https://api.soundcloud.com/me", "oauth_token=" + AccessToken),
                        Request.GetRequest("https://api.soundcloud.com/me/tracks", "oauth_token=" + AccessToken),
                        Request.GetRequest("https://api.soundcloud.com/me/playlists","oauth_token="+AccessToken)
                    };

                    return Parse(raw);
                }
            }

            public int FollowersCount
            {
                get { return _followers; }
            }

            public int FollowingsCount
            {
                get { return _followings; }
            }

            public string FullName
            {
                get { return _fullName; }
            }

            public string Country
            {
                get { return _country; }
            }

            public string City
            {
                get { return _city; }
            }

            public string Description
            {
                get { return _description; }
            }

            public string AvatarUrl
            {
                get { return _avatarUri; }
            }

            public string ProfileUrl
            {
                get { return _profileUri; }
            }

            public SoundCloudTrack[] Tracks
            {
                get { return _tracks; }
            }

            public SoundCloudPlaylist[] Playlists
            {
                get { return _playlists; }
            }

            /// <summary>
            /// Makes the same three requests as Me, but addresses the user by id and authorises
            /// with the client id instead of a token. A failed request yields an empty string,
            /// which makes the count conversion in Parse throw, so the caller gets the empty user.
            /// </summary>
            public static SoundCloudUser GetUser(int id)
            {
                var raw = new[]
                {
                    Request.GetRequest("https://api.soundcloud.com/users/" + id, "client_id=" + SoundCloudRequest.clientId),
                    Request.GetRequest("https://api.soundcloud.com/users/" + id + "/tracks", "client_id=" + SoundCloudRequest.clientId),
                    Request.GetRequest("https://api.soundcloud.com/users/" + id + "/playlists","client_id="+SoundCloudRequest.clientId)
                };
                return Parse(raw);
            }

            /// <summary>
            /// An array shorter than three only matters when the matching count is positive,
            /// because raw[1] and raw[2] are read only then; a null array or unparseable numbers
            /// end in the catch.
            /// </summary>
            public static SoundCloudUser Parse(string[] raw)
            {
                try
                {
                    // Each text field is whatever follows the first case-insensitive match of its
                    // key up to the next quote, so a missing key gives an empty string and an
                    // escaped quote inside a value ends the value there.
                    var userName = Substring(raw[0], "username\":\"", "\"");
                    var userUri = Substring(raw[0], "uri\":\"", "\"");
                    var avatar = Substring(raw[0], "avatar_url\":\"", "\"");
                    var country = Substring(raw[0], "country\":\"", "\"");
                    var description = Substring(raw[0], "description\":\"", "\"");
                    var city = Substring(raw[0], "city\":\"", "\"");
                    // Numbers run up to the next comma, e.g. "followers_count":1200, gives "1200";
                    // they are converted only at the constructor call, where an empty or
                    // non-numeric value throws.
                    var followers = Substring(raw[0], "followers_count\":", ",");
                    var followings = Substring(raw[0], "followings_count\":", ",");

                    // The counts in the profile decide whether the list responses are parsed at
                    // all; a zero count gives an empty array even when the list response has
                    // entries.
                    var trackCount = Convert.ToInt32(Substring(raw[0], "track_count\":", ","));
                    var playlistCount = Convert.ToInt32(Substring(raw[0], "playlist_count\":", ","));
                    SoundCloudTrack[] tracks;
                    SoundCloudPlaylist[] playlists;
                    if (trackCount > 0)
                    {
                        tracks = ParseTracks(raw[1]);
                    }
                    else
                    {
                        tracks = new SoundCloudTrack[0];
                    }

                    if (playlistCount > 0)
                    {
                        playlists = ParsePlaylists(raw[2]);
                    }
                    else
                    {
                        playlists = new SoundCloudPlaylist[0];
                    }

                    return new SoundCloudUser(userName, country, city, description, avatar, userUri,
                        Convert.ToInt32(followers), Convert.ToInt32(followings), tracks, playlists);
                }
                catch
                {
                    // Any exception, including an index past the array or a failed conversion,
                    // produces a blank user, so callers never get null from Parse.
                    Debug.LogError("user parsing error");
                    return EmptyUser();
                }
            }

            /// <summary>
            /// Cuts the list into one chunk per track, each running from just after {"kind" to the
            /// next monetization_model, and parses each chunk separately; a chunk that fails
            /// becomes an empty track without stopping the rest.
            /// </summary>
            private static SoundCloudTrack[] ParseTracks(string rawTracks)
            {
                var strings = Substrings(rawTracks, "{\"kind\"", "monetization_model");
                var tracks = new SoundCloudTrack[strings.Length];
                for (var i = 0; i < strings.Length; i++)
                {
                    tracks[i] = SoundCloudTrack.Parse(strings[i]);
                }
                return tracks;
            }

            private static SoundCloudPlaylist[] ParsePlaylists(string rawPlaylists)
            {
                // Playlist chunks run from after {"duration to the next },"embeddable_by, and each
                // chunk is handed whole to SoundCloudPlaylist.Parse, which searches it for the
                // title and tracks.
                var playlists = Substrings(rawPlaylists, "{\"duration", "},\"embeddable_by");
                var length = playlists.Length;
                var soundCloudPlaylist = new SoundCloudPlaylist[length];
                for (var j = 0; j < length; j++)
                {
                    soundCloudPlaylist[j] = SoundCloudPlaylist.Parse(playlists[j]);
                }
                return soundCloudPlaylist;
            }



            /// <summary>
            /// Strings are empty rather than null and arrays have length zero, so Tracks and
            /// Playlists can be looped over without a null check.
            /// </summary>
            private static SoundCloudUser EmptyUser()
            {
                return new SoundCloudUser(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0, new SoundCloudTrack[0], new SoundCloudPlaylist[0]);
            }
        }

        /// <summary>
        /// Title and tracks of one playlist; the constructor is private, so instances come only
        /// from GetPlaylist, Parse or the empty fallback.
        /// </summary>
        public class SoundCloudPlaylist
        {
            private SoundCloudTrack[] _tracks;
            private string _title;

            private SoundCloudPlaylist(string title, SoundCloudTrack[] tracks)
            {
                _tracks = tracks;
                _title = title;
            }

            public string Title
            {
                get { return _title; }
            }

            public SoundCloudTrack[] Tracks
            {
                get { return _tracks; }
            }

            /// <summary>
            /// Counts the tracks that were parsed, not any count field in the response.
            /// </summary>
            public int Length
            {
                get { return _tracks.Length; }
            }

            /// <summary>
            /// GetRequest swallows web errors and returns an empty body, so an empty string here
            /// means the fetch failed and the empty playlist is returned without parsing.
            /// </summary>
            public static SoundCloudPlaylist GetPlaylist(int id)
            {
                var raw = Request.GetRequest("https://api.soundcloud.com/playlists/" + id, "client_id=" + SoundCloudRequest.clientId);
                if (string.IsNullOrEmpty(raw))
                {
                    Debug.LogError("Playlist does not exist");
                    return EmptyPlaylist();
                }
                return Parse(raw);
            }

            public static SoundCloudPlaylist Parse(string raw)
            {
                try
                {
                    // The title is the first path segment after sets/, up to the next quote, with
                    // hyphens turned into spaces: sets/road-trip" gives "road trip". Without sets/
                    // the title is empty rather than an error.
                    var title = Substring(raw, "sets/", "\"").Replace("-", " ");
                    // Takes the text from the first "tracks":[ up to the first ] after it, so a ]
                    // inside any track field ends the list early. A missing key gives an empty
                    // string and therefore no tracks.
                    var tracks = ParseTracks(Substring(raw, "\"tracks\":[", "]"));
                    return new SoundCloudPlaylist(title, tracks);
                }
                catch
                {
                    Debug.LogError("playlist parsing error");
                    return EmptyPlaylist();
                }
            }

            /// <summary>
            /// Uses the same chunk markers as the user's track parser.
            /// </summary>
            private static SoundCloudTrack[] ParseTracks(string rawTracks)
            {
                var strings = Substrings(rawTracks, "{\"kind\"", "monetization_model");
                var tracks = new SoundCloudTrack[strings.Length];
                for (var i = 0; i < strings.Length; i++)
                {
                    tracks[i] = SoundCloudTrack.Parse(strings[i]);
                }
                return tracks;
            }


            /// <summary>
            /// Empty title and zero tracks, so Length is 0 rather than throwing.
            /// </summary>
            private static SoundCloudPlaylist EmptyPlaylist()
            {
                return new SoundCloudPlaylist(string.Empty, new SoundCloudTrack[0]);
            }

        }

        /// <summary>
        /// Metadata for one track; the raw stream URL is stored as parsed and is turned into a
        /// playable address only when it is read.
        /// </summary>
        public class SoundCloudTrack : MonoBehaviour
        {
            private Hashtable rawHashtable;
            private bool _isLoaded;
            /// <summary>
            /// Holds the WWW started by the latest GetAudioStream call; each call replaces it.
            /// </summary>
            private WWW www;
            private int _id;
            private int _length;
            private bool _isStreamable;
            private bool _isDownloadable;
            private string _name;
            private string _genre;
            private string _streamUrl;
            private string _downloadUrl;
            private string _waveformUrl;

            private SoundCloudTrack(int id, int length, bool isstreamable, bool isdownloadable, string title, string genre, string stream, string download, string waveform)
            {
                _id = id;
                _length = length;
                _isStreamable = isstreamable;
                _isDownloadable = isdownloadable;
                _name = title;
                _genre = genre;
                _streamUrl = stream;
                _downloadUrl = download;
                _waveformUrl = waveform;
            }

            public int Id
            {
                get { return _id; }
            }

            /// <summary>
            /// Holds the duration value from the response as parsed, with no unit conversion.
            /// </summary>
            public int Length
            {
                get { return _length; }
            }

            public bool IsStreamable
            {
                get { return _isStreamable; }
            }

            public bool IsDownloadable
            {
                get { return _isDownloadable; }
            }

            public string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Returned exactly as parsed, with no client id appended.
            /// </summary>
            public string GetDownloadUrl
            {
                get { return _downloadUrl; }
            }

            /// <summary>
            /// Each read sends a request that does not follow redirects and returns its Location
            /// target. It returns empty when no stream URL was parsed or the request fails.
            /// </summary>
            public string GetStreamUrl
            {
                get { return Request.GetStreamUrl(_streamUrl); }
            }

            public string GetWaveformUrl
            {
                get { return _waveformUrl; }
            }

            public string Genre
            {
                get { return _genre; }
            }

            /// <summary>
            /// A non-streamable track only logs a warning; the request still goes ahead.
            /// </summary>
            public AudioClip GetAudioStream()
            {
                if (!_isStreamable)
                {
                    Debug.LogWarning("Track not streamable");
                }

                www = new WWW(GetStreamUrl);
                // Asks for a 2D clip that streams MPEG audio; the clip object comes back at once
                // while the WWW download continues.
                var c = www.GetAudioClip(false, true, AudioType.MPEG);
                c.name = Name;
                return c;
            }

            public Hashtable GetRawTrackInfo()
            {
                return rawHashtable;
            }

            /// <summary>
            /// An empty body from a failed request gives the empty track with Id 0 instead of a
            /// parse attempt.
            /// </summary>
            public static SoundCloudTrack GetTrack(int id)
            {
                var info = Request.GetRequest("https://api.soundcloud.com/tracks/" + id, "client_id=" + SoundCloudRequest.clientId);

                if (string.IsNullOrEmpty(info))
                {
                    Debug.LogError("Song does not exist");
                    return EmptyTrack();
                }
                return Parse(info);
            }

            /// <summary>
            /// Each field is the text after the first match of its key, up to the next comma or
            /// quote, e.g. "duration":215000, gives 215000.
            /// </summary>
            public static SoundCloudTrack Parse(string raw)
            {
                try
                {
                    // IndexOf also finds id": at the end of any longer key that ends the same way,
                    // such as user_id, so the first such key in the chunk supplies the value.
                    var id = Convert.ToInt32(Substring(raw, "id\":", ","));
                    var duration = Convert.ToInt32(Substring(raw, "duration\":", ","));
                    // Convert.ToBoolean accepts true or false in any letter case; an empty or
                    // other value throws, and the whole track then falls back to empty.
                    var isstreamable = Convert.ToBoolean(Substring(raw, "streamable\":", ","));
                    var isdownloadable = Convert.ToBoolean(Substring(raw, "downloadable\":", ","));
                    var genre = Substring(raw, "genre\":\"", "\"");
                    var title = Substring(raw, "title\":\"", "\"");
                    var waveform = Substring(raw, "waveform_url\":\"", "\"");
                    var stream = Substring(raw, "stream_url\":\"", "\"");
                    var download = Substring(raw, "download_url\":\"", "\"");
                    return new SoundCloudTrack(id, duration, isstreamable, isdownloadable, title, genre, stream, download, waveform);
                }
                catch
                {
                    // After the warning, control falls through to the empty track below.
                    Debug.LogWarning("song parsing error");
                }
                return EmptyTrack();
            }

            private static SoundCloudTrack EmptyTrack()
            {
                return new SoundCloudTrack(0, 0, false, false, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Sends a local audio file to the tracks endpoint under the stored access token.
        /// </summary>
        public class SoundCloudUploader : MonoBehaviour
        {
            public SoundCloudUploader()
            {
            }
            /// <summary>
            /// Posts the track as a multipart form to the API with the access token. A missing file
            /// throws from ReadAllBytes.
            /// </summary>
            public void Upload(string filePath, string trackName)
            {
                //create mutlipart request form
                var form = new WWWForm();
                form.AddField("title", trackName);
                // The whole file is read into memory before the form is sent.
                form.AddBinaryData("asset_data", System.IO.File.ReadAllBytes(filePath));
                // The WWW starts the POST as soon as it is constructed; it is not kept, so nothing
                // here waits for or inspects the reply.
                new WWW("https://api.soundcloud.com/tracks?oauth_token=" + AccessToken, form);
            }
        }

        /// <summary>
        /// Missing credentials are only logged; the request object is created either way, so later
        /// calls still run with empty ids.
        /// </summary>
        private void Start()
        {
            if (string.IsNullOrEmpty(ClientId))
            {

                Debug.LogError("ClientId empty");
            }
            if (string.IsNullOrEmpty(ClientSecret))
            {

                Debug.LogError("ClientSecret empty");
            }
            Request = new SoundCloudRequest(ClientId, ClientSecret);
            Debug.Log("SoundCloud Client Inited");
        }

        /// <summary>
        /// Returns the Location header of the resolve redirect, not the response body; empty when
        /// no redirect occurs.
        /// </summary>
        public string Resolve(string url)
        {
            // Cleared first because GetRequest sets it only when a response arrives; otherwise a
            // failed request would return the Location left by an earlier call.
            Request.ResponseLocation = string.Empty;
            // GetRequest does not follow redirects, which is what leaves the target in
            // ResponseLocation; the response body is ignored.
            Request.GetRequest("https://api.soundcloud.com/resolve", "url=" + Uri.EscapeDataString(url) + "&client_id=" + ClientId);
            return Request.ResponseLocation;
        }




        /// <summary>
        /// Calls Login with fixed test credentials and logs whether it succeeded.
        /// </summary>
        private void TestAuth()
        {
            Debug.Log("Auth: " + Login("test.user@mail.example", string.Empty));
        }

        /// <summary>
        /// Fetches one fixed user id and logs the profile, playlists and tracks; each GetStreamUrl
        /// read below is a separate network request.
        /// </summary>
        private void TestUser()
        {
            var user = SoundCloudUser.GetUser(53236);
            Debug.Log("TEST SC USER");
            Debug.Log("-----------------");
            Debug.Log("Name: " + user.FullName);
            Debug.Log("Country: " + user.Country);
            Debug.Log("City: " + user.City);
            Debug.Log("Description: " + user.Description);
            Debug.Log("Followers: " + user.FollowersCount);
            Debug.Log("Followings: " + user.FollowingsCount);
            Debug.Log("Avatar: " + user.AvatarUrl);
            Debug.Log("Profile: " + user.ProfileUrl);
            Debug.Log("-----------------");

            Debug.Log("User Playlists: ");
            Debug.Log("Playlists: ");
            foreach (var playlist in user.Playlists)
            {
                Debug.Log("\tName: " + playlist.Title);
                Debug.Log("\tLength: " + playlist.Length);
                Debug.Log("\tTracks in Playlist: ");
                foreach (var track in playlist.Tracks)
                {
                    Debug.Log("\t\tId: " + track.Id);
                    Debug.Log("\t\tName: " + track.Name);
                    Debug.Log("\t\tGenre: " + track.Genre);
                    Debug.Log("\t\tLength: " + track.Length);
                    Debug.Log("\t\tIsStreamable: " + track.IsStreamable);
                    Debug.Log("\t\tIsDownloadable: " + track.IsDownloadable);
                    Debug.Log("\t\tStream Url: " + track.GetStreamUrl);
                    Debug.Log("\t\tDownload Url: " + track.GetDownloadUrl);
                    Debug.Log("\t\tWaveForm Url: " + track.GetWaveformUrl);
                    Debug.Log("--------------");
                }
            }

            Debug.Log("-----------------");
            Debug.Log("Tracks Count: " + user.Tracks.Length);
            Debug.Log("User Tracks: ");

            foreach (var track in user.Tracks)
            {
                Debug.Log("\tId: " + track.Id);
                Debug.Log("\tName: " + track.Name);
                Debug.Log("\tGenre: " + track.Genre);
                Debug.Log("\tLength: " + track.Length);
                Debug.Log("\tIsStreamable: " + track.IsStreamable);
                Debug.Log("\tIsDownloadable: " + track.IsDownloadable);
                Debug.Log("\tStream Url: " + track.GetStreamUrl);
                Debug.Log("\tDownload Url: " + track.GetDownloadUrl);
                Debug.Log("\tWaveForm Url: " + track.GetWaveformUrl);
                Debug.Log("--------------");
            }
        }

        /// <summary>
        /// Fetches one fixed track id and logs every field.
        /// </summary>
        private void TestTrack()
        {
            var track = SoundCloudTrack.GetTrack(1135136);
            Debug.Log("Id: " + track.Id);
            Debug.Log("Name: " + track.Name);
            Debug.Log("Genre: " + track.Genre);
            Debug.Log("Length: " + track.Length);
            Debug.Log("IsStreamable: " + track.IsStreamable);
            Debug.Log("IsDownloadable: " + track.IsDownloadable);
            Debug.Log("Stream Url: " + track.GetStreamUrl);
            Debug.Log("Download Url: " + track.GetDownloadUrl);
            Debug.Log("WaveForm Url: " + track.GetWaveformUrl);
        }

        /// <summary>
        /// Fetches one fixed playlist id and logs its title and every track.
        /// </summary>
        private void TestPlaylist()
        {
            var playlist = SoundCloudPlaylist.GetPlaylist(405726);
            Debug.Log("Title: " + playlist.Title);
            Debug.Log("Count: " + playlist.Tracks.Length);
            Debug.Log("--------------");
            foreach (var track in playlist.Tracks)
            {
                Debug.Log("Id: " + track.Id);
                Debug.Log("Name: " + track.Name);
                Debug.Log("Genre: " + track.Genre);
                Debug.Log("Length: " + track.Length);
                Debug.Log("IsStreamable: " + track.IsStreamable);
                Debug.Log("IsDownloadable: " + track.IsDownloadable);
                Debug.Log("Stream Url: " + track.GetStreamUrl);
                Debug.Log("Download Url: " + track.GetDownloadUrl);
                Debug.Log("WaveForm Url: " + track.GetWaveformUrl);
                Debug.Log("--------------");
            }
        }




        /// <summary>
        /// Posts the account name and password to the connect login form. If the redirect Location
        /// carries an access_token, it stores the token in AccessToken and returns true; every
        /// other outcome returns false.
        /// </summary>
        public bool Login(string login, string password)
        {
            string raw;
            var postData = string.Empty;
            // Parameters are joined with & and only the username and password are escaped; a null
            // login or password is sent as empty.
            postData = postData + "client_id=" + ClientId + "&";
            postData += "redirect_uri=http://zaltarel.com/&";
            // The same state value appears in the login URL and in the Referer that PostRequest
            // sets, so all three must change together.
            postData += "state=SoundCloud_Dialog_4c36f&";
            postData += "response_type=code_and_token&";
            postData += "scope=non-expiring&";
            postData += "display=popup&";
            postData = postData + "username=" + Uri.EscapeDataString(login ?? string.Empty) + "&";
            postData = postData + "password=" + Uri.EscapeDataString(password ?? string.Empty);
            try
            {

                // PostRequest catches nothing itself, so only WebException is handled here; any
                // other exception from the request reaches the caller.
                raw = Request.PostRequest("https://soundcloud.com/connect/login?state=SoundCloud_Dialog_4c36f",
                    postData, string.Empty);
            }
            catch (System.Net.WebException)
            {
                return false;
            }
            // An empty body counts as failure even if a Location header came back.
            if (raw == string.Empty)
            {
                Debug.LogWarning("Request Error");
                return false;
            }
            // Success shows only in the redirect Location, not in the body; when the token is
            // absent, the body is logged instead.
            if (!Request.ResponseLocation.Contains("access_token"))
            {
                Debug.LogWarning(raw);
                return false;
            }
            // The token runs up to the next "&", or to the end when it is the last parameter.
            AccessToken = Substring(Request.ResponseLocation + "&", "access_token=", "&", 0, StringComparison.OrdinalIgnoreCase);
            Debug.Log("User Token received");
            return true;
        }

        /// <summary>
        /// Returns the text between the first left marker at or after startIndex and the next right
        /// marker after it, or empty when either marker is missing. For example, left id": and
        /// right , on {"id":42,"x":1} give 42. Matching ignores case unless another comparison is
        /// passed.
        /// </summary>
        public static string Substring(string str, string left, string right, int startIndex = 0, StringComparison comparsion = StringComparison.OrdinalIgnoreCase)
        {
            var startIdx = str.IndexOf(left, startIndex, comparsion);
            if (startIdx == -1)
            {
                return string.Empty;
            }

            var valueStart = startIdx + left.Length;
            // The right marker is searched only after the left marker ends, so when both markers
            // are the same string the value runs to that string's next occurrence.
            var endIdx = str.IndexOf(right, valueStart, comparsion);
            if (endIdx == -1)
            {
                return string.Empty;
            }
            return str.Substring(valueStart, endIdx - valueStart);
        }

        /// <summary>
        /// Repeats the Substring search from where the last right marker ended and collects every
        /// value in order; for example, [a]x[b] with [ and ] gives a and b. It stops at the first
        /// left marker with no right marker after it and drops that tail.
        /// </summary>
        public static string[] Substrings(string str, string left, string right, int startIndex = 0, StringComparison comparsion = StringComparison.OrdinalIgnoreCase)
        {
            var currentIndex = startIndex;
            var strings = new List<string>();
            while (true)
            {
                var leftIndex = str.IndexOf(left, currentIndex, comparsion);
                if (leftIndex == -1)
                {
                    break;
                }

                var valueStart = leftIndex + left.Length;
                var rightIndex = str.IndexOf(right, valueStart, comparsion);
                if (rightIndex == -1)
                {
                    break;
                }

                strings.Add(str.Substring(valueStart, rightIndex - valueStart));
                // Moving past the right marker keeps matches from overlapping and makes each pass
                // start beyond the previous left marker.
                currentIndex = rightIndex + right.Length;
            }
            return strings.ToArray();
        }
    }
}
