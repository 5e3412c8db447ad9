/*
 * Runs xUnit tests of SoundCloudClient against SoundCloudServer, an in-process server that each
 * test instance starts and seeds with one user, two tracks and one playlist. The static access
 * token is cleared before the client component is added, so no login carries over between tests.
 * The tests check reads of users, tracks and playlists, login, permalink resolution, decoding a
 * streamed track into a clip, uploads, and how the parsers fall back to empty values on bad input.
 */
using System;
using System.IO;
using System.Linq;
using SoundCloud;
using UnityEngine;
using Xunit;
using Client = SoundCloud.SoundCloudClient;

public class SoundCloudTests : Scene
{
	readonly SoundCloudServer server = SoundCloudServer.Start();
	readonly Client client;

	public SoundCloudTests ()
	{
		server.users.Add(new SoundCloudServer.User { id = 7, username = "Anna", password = "secret", permalink = "anna", country = "Norway", city = "Oslo", description = "Synths", followers = 12, followings = 3 });
		// Only this track has audio, read from the test data file; the stream test decodes it.
		server.tracks.Add(new SoundCloudServer.Track { id = 101, userId = 7, duration = 500, title = "First Light", genre = "Ambient", permalink = "https://soundcloud.com/anna/first-light", audio = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "tone.mp3")) });
		server.tracks.Add(new SoundCloudServer.Track { id = 102, userId = 7, duration = 900, title = "Night Bus", downloadable = true });
		// The playlist lists 102 before 101, and the tests expect that order kept.
		server.playlists.Add(new SoundCloudServer.Playlist { id = 55, userId = 7, permalink = "https://soundcloud.com/anna/sets/late-mix", tracks = { 102, 101 } });
		Client.AccessToken = string.Empty;
		var go = Obj("SoundCloud");
		client = Add<Client>(go);
		client.ClientId = "client-id";
		client.ClientSecret = "client-secret";
		// One frame lets the client component start.
		Frames(1);
	}

	[Fact]
	public void GetUserReadsTheProfileWithItsTracksAndPlaylists ()
	{
		var user = Client.SoundCloudUser.GetUser(7);
		Assert.Equal(("Anna", "Norway", "Oslo", "Synths", 12, 3), (user.FullName, user.Country, user.City, user.Description, user.FollowersCount, user.FollowingsCount));
		Assert.Equal("https://api.soundcloud.com/users/7", user.ProfileUrl);
		Assert.Equal(new[] { "First Light", "Night Bus" }, user.Tracks.Select(t => t.Name));
		// No title is seeded; the expected title matches the permalink's last segment with a space
		// for the hyphen.
		Assert.Equal("late mix", user.Playlists.Single().Title);
		Assert.Equal(new[] { 102, 101 }, user.Playlists[0].Tracks.Select(t => t.Id));
		// An unknown user yields an empty profile rather than an exception.
		Assert.Equal("", Client.SoundCloudUser.GetUser(8).FullName);
	}

	[Fact]
	public void LoginWithTheRightPasswordGetsATokenForMe ()
	{
		Assert.False(client.Login("Anna", "wrong"));
		// A failed login leaves the token empty, so Me reads as an empty profile.
		Assert.Equal("", Client.AccessToken);
		Assert.Equal("", Client.SoundCloudUser.Me.FullName);
		Assert.True(client.Login("Anna", "secret"));
		Assert.StartsWith("token-", Client.AccessToken);
		var me = Client.SoundCloudUser.Me;
		Assert.Equal(("Anna", 2), (me.FullName, me.Tracks.Length));
	}

	[Fact]
	public void GetTrackReadsATrackAndAMissingOneIsEmpty ()
	{
		var track = Client.SoundCloudTrack.GetTrack(102);
		// Streamable reads true though the seed sets only downloadable.
		Assert.Equal((102, 900, true, true, "Night Bus"), (track.Id, track.Length, track.IsStreamable, track.IsDownloadable, track.Name));
		Assert.Equal("https://api.soundcloud.com/tracks/102/download", track.GetDownloadUrl);
		var missing = Client.SoundCloudTrack.GetTrack(999);
		// A missing track comes back with Id 0 and an empty name, and an error is logged.
		Assert.Equal((0, ""), (missing.Id, missing.Name));
		Assert.Contains("Error: Song does not exist", log);
	}

	[Fact]
	public void GetPlaylistReadsItsTitleAndTracks ()
	{
		var playlist = Client.SoundCloudPlaylist.GetPlaylist(55);
		Assert.Equal(("late mix", 2, "Night Bus"), (playlist.Title, playlist.Length, playlist.Tracks[0].Name));
		Assert.Empty(Client.SoundCloudPlaylist.GetPlaylist(56).Tracks);
	}

	[Fact]
	public void ResolveTurnsAPermalinkIntoItsApiAddress ()
	{
		Assert.Equal("https://api.soundcloud.com/tracks/101", client.Resolve("https://soundcloud.com/anna/first-light"));
		Assert.Equal("https://api.soundcloud.com/playlists/55", client.Resolve("https://soundcloud.com/anna/sets/late-mix"));
		// An unknown permalink resolves to the empty string.
		Assert.Equal("", client.Resolve("https://soundcloud.com/nobody/nothing"));
	}

	[Fact]
	public void AStreamLeadsToTheTracksAudioWhichDecodesIntoAClip ()
	{
		var track = Client.SoundCloudTrack.GetTrack(101);
		Assert.Equal(server.address + "audio/101", track.GetStreamUrl);
		var clip = track.GetAudioStream();
		Assert.Equal(("First Light", 1, 22050), (clip.name, clip.channels, clip.frequency));
		// The clip is mono at 22050 Hz, between 0.5 and 0.65 seconds long, with a peak between 0.3
		// and 0.45.
		Assert.InRange(clip.length, 0.5f, 0.65f);
		var data = new float[clip.samples];
		clip.GetData(data, 0);
		Assert.InRange(data.Max(), 0.3f, 0.45f);
	}

	[Fact]
	public void AnUploadedRecordingJoinsTheUsersTracks ()
	{
		File.WriteAllBytes(Path.Combine(dir, "take.wav"), new byte[] { 1, 2, 3, 13, 10, 45, 45 });
		// Uploading needs a login, since the new track is added to Me's tracks.
		Assert.True(client.Login("Anna", "secret"));
		Add<Client.SoundCloudUploader>(Obj("Uploader")).Upload(Path.Combine(dir, "take.wav"), "My Take");
		Assert.Equal(new[] { "First Light", "Night Bus", "My Take" }, Client.SoundCloudUser.Me.Tracks.Select(t => t.Name));
		// The server keeps the uploaded bytes exactly as sent.
		Assert.Equal(new byte[] { 1, 2, 3, 13, 10, 45, 45 }, server.tracks.Last().audio);
	}

	[Fact]
	public void TheParsersFallBackToEmptyValuesOnWhatTheyCannotRead ()
	{
		string profile = "{\"username\":\"Bo\",\"followers_count\":1,\"followings_count\":2,\"track_count\":0,\"playlist_count\":0,\"id\":1}";
		var user = Client.SoundCloudUser.Parse(new[] { profile, "[{\"kind\":\"track\",\"id\":5,monetization_model]", "[]" });
		// A track list it cannot parse yields no tracks, yet the profile's name is kept.
		Assert.Equal(("Bo", 0), (user.FullName, user.Tracks.Length));
		// Without an id the whole profile falls back to empty and an error is logged.
		Assert.Equal("", Client.SoundCloudUser.Parse(new[] { profile.Replace(",\"id\":1", "") }).FullName);
		Assert.Contains("Error: user parsing error", log);
		Assert.Equal(0, Client.SoundCloudTrack.Parse("{\"id\":5,\"duration\":1,\"streamable\":yes,").Id);
		// Only text closed by the end mark counts, so the last "<3" is left out.
		Assert.Equal(new[] { "1", "2" }, Client.Substrings("<1><2><3", "<", ">"));
		// With no end mark found, Substring returns the empty string.
		Assert.Equal("", Client.Substring("a=1", "a=", ","));
	}
}
