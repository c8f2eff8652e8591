using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Data the jobs read through the game's own parsers.
public class DataTests {
	[Fact]
	public void DownloadedConfigurationIsReadAndMergedKeepingTheLocalValues() {
		PlayerConfigurationData local = new PlayerConfigurationData();
		local.levelHardCurrencyCost = 7;
		PlayerConfigurationData server = PlayerConfigurationData.FromFile(
			"{\"data\":{\"energyMaximum\":\"6\",\"energyRefillDelay\":900,\"levelHardCurrencyCost\":99,\"minMajorVersion\":2,\"zoomMax\":2.5,\"urlSupport\":\"http://127.0.0.1/help\"}}");
		local.Merge(server);
		Assert.Equal(6, local.energyMaximum);
		Assert.Equal(900, local.energyRefillDelay);
		Assert.Equal(2, local.minMajorVersion);
		Assert.Equal(2.5f, local.zoomMax);
		Assert.Equal("http://127.0.0.1/help", local.urlSupport);
		Assert.Equal(7, local.levelHardCurrencyCost);
		// A key the server left out reads as 0.
		Assert.Equal(0, local.durationWarning);
	}

	[Fact]
	public void MailboxRequestsAreGroupedWithTheirRewards() {
		Dictionary<string, List<RequestData>> requests = WSRequest.ParseRequestDataResponse(WSRequest.RequestsFake());
		Assert.Equal(new[] { "FRIEND_CHAP", "GIFT", "NEIGHBOUR" }, new List<string>(requests.Keys).ToArray());
		RequestData help = requests["FRIEND_CHAP"][0];
		Assert.Equal("FRIEND_CHAP14", help.request);
		Assert.True(help.back);
		Assert.Equal("Jane Doe", help.friend.name);
		Assert.Equal("friend", help.rewards[0].type);
		Assert.Equal("chap14", help.rewards[0].value);
		Assert.Equal(1, help.rewards[0].qty);
		Assert.Equal(2, requests["GIFT"][0].rewards.Count);
	}
}
