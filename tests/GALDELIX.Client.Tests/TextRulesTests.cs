using GALDELIX.Common.Core;
using GALDELIX.Common.Helpers;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml;

namespace GALDELIX.Client.Tests;

// The client's pure rules that its jobs rest on. Nothing here touches Localizations, and the API
// class only where its failure is the rule: their static state reads the app's settings through
// Windows, absent here.
public class TextRulesTests
{
    [Fact]
    public void ConversationIdsKeepTheirKindThroughTheTextForm()
    {
        // Links, the profile and the caches hand conversations on in this form.
        Assert.Equal(new ConvId { Id = "7", Type = ConvType.Chat }, ConvId.Parse("c7"));
        Assert.Equal(new ConvId { Id = "7", Type = ConvType.Email }, ConvId.Parse("e7"));
        Assert.Equal(new ConvId { Id = "7", Type = ConvType.Dialog }, ConvId.Parse("d7"));
        Assert.Equal(new ConvId { Id = "12345", Type = ConvType.Dialog }, ConvId.Parse("12345"));
        Assert.Equal("c7", ConvId.Parse("c7").ToString());
        Assert.NotEqual(ConvId.Parse("c7"), ConvId.Parse("d7"));
    }

    [Fact]
    public void ExecuteScriptsGetQuotesBackslashesAndLineBreaksEscaped()
    {
        Assert.Equal("say \\\"hi\\\"\\nnext\\r", "say \"hi\"\nnext\r".PrepareForExecute());
        // A backslash is escaped too, so one at the end does not escape the closing quote.
        Assert.Equal("C:\\\\dir\\\\", "C:\\dir\\".PrepareForExecute());
    }

    [Fact]
    public void TextIsDecodedAndFlattenedForOneLine()
    {
        Assert.Equal("a & b <c> d", "a &amp; b &lt;c&gt;\nd".ToViewText());
        Assert.Equal("a\nb", "a\nb".ToViewText(TextWrapping.Wrap));
    }

    [Fact]
    public void MentionsAreReducedOrFlattened()
    {
        Assert.Equal("[id5|Ann] and [club7|Club]", "[id5:bp-1_2|Ann] and [club7|Club]".RemoveMention(true));
        Assert.Equal("Ann and Club", "[id5:bp-1_2|Ann] and [club7|Club]".RemoveMention(false));
    }

    [Fact]
    public void MaterialIdsSplitIntoOwnerAndItem()
    {
        Assert.Equal("-12", Functions.GetMaterialId("-12_34_56"));
        Assert.Equal("34", Functions.GetMaterialId("-12_34_56", false));
        Assert.Equal("34", Functions.GetMaterialId("-12_34", false));
    }

    [Fact]
    public void PhotoSizeIsPickedByItsLetter()
    {
        var sizes = JToken.Parse("[{type:'s',src:'s.jpg',width:75,height:50},{type:'x',src:'x.jpg',width:604,height:402}]");
        Assert.Equal(new[] { "x.jpg", "604", "402" }, sizes.GetSize("x"));
        Assert.Null(sizes.GetSize("z"));
    }

    [Fact]
    public void DurationsShowHoursOnlyWhenThereAreSome()
    {
        // Video and audio tiles show their length this way.
        Assert.Equal("2:05", Functions.Duration("125.7"));
        Assert.Equal("1:02:05", Functions.Duration("3725"));
        Assert.Equal("", Functions.Duration("0"));
        Assert.Equal("0:00", Functions.Duration("0", true));
    }

    [Fact]
    public async Task AFailedMessageSearchReadsAsNoResult()
    {
        // The conversation search reads the reply's last entry, and an id of 0 shows its Fail text;
        // a request that fails (here: no Windows, so no request at all) must read that way.
        var response = JToken.Parse(await API.messages.search("q", 0, 0))["response"];
        Assert.Equal(0, (int)Assert.Single(response)["id"]);
    }

    [Fact]
    public void BundledAvatarsAreKeptByNameAndRemoteOnesAsTheyAre()
    {
        // The account's avatars are saved this way at each refresh; the account picture and the
        // menus read them back.
        Assert.Equal("Holders/user50", Functions.ToLocalUri("ms-appx:/Assets/Images/Holders/user50.png"));
        Assert.Equal("https://example.org/a.jpg", Functions.ToLocalUri("https://example.org/a.jpg"));
    }
}
