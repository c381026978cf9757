using System.Linq;
using Xunit;

public class TenTenTests : EngineTest
{
    [Fact]
    public void ShapesUnlockWithTheLevel()
    {
        var manager = Make<TenTenShapeManager>();

        var atZero = Enumerable.Range(0, 200).Select(_ => manager.RandomShape(0)).ToList();
        Assert.All(atZero, s => Assert.Equal(0, s.MinLevel));
        Assert.Equal(3, atZero.Distinct().Count());
        var atFour = Enumerable.Range(0, 1000).Select(_ => manager.RandomShape(4)).Distinct().Count();
        Assert.Equal(14, atFour);
        Assert.ThrowsAny<System.ArgumentException>(() => manager.RandomShape(-1));
    }
}
