using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void Account_QuickRegisterRegisterNicknameOpensTheMenu()
    {
        Play.NewPlayer("Ann");
        Assert.Equal("test_chapters", Engine.loadedScene);
        Assert.Equal(0, Engine.exceptions);
    }
}
