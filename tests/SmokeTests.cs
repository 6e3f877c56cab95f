using Xunit;

public class SmokeTests
{
    [Fact]
    public void BootsToTitleThenHouse()
    {
        using var d = new Device();
        d.Run(BootsToTitleThenHouseBody);
    }
    static void BootsToTitleThenHouseBody()
    {
        Play.Boot();
        Assert.StartsWith("[Title]", Play.Do("show"));
        Play.Do("tap TitleManager.NextScene");
        Assert.Contains("HouseHeader: coinText=", Play.Do("show"));
    }
}
