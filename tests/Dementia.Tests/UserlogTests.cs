using Dementia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// The logbook stores Userlog rows on the server under the column names of the table.
public class UserlogTests
{
    [Fact]
    public void UserlogTravelsUnderTheTableColumnNames()
    {
        var log = new Userlog { UserId = "u1", OwnerId = "o1", Comments = "ok", Completed = true };
        var json = JObject.Parse(JsonConvert.SerializeObject(log));
        Assert.Equal("u1", (string)json["userId"]);
        Assert.Equal("o1", (string)json["ownerId"]);
        Assert.True((bool)json["completed"]);
        var back = JsonConvert.DeserializeObject<Userlog>(json.ToString());
        Assert.Equal("ok", back.Comments);
    }
}
