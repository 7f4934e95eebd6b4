using UnityEngine;
using Xunit;

public class FadeTests : GameTest
{
    [Fact]
    public void AFadeOutAskedForEveryFrameCallsBackOnce()
    {
        Do("wait 1");
        var fade = Camera.main.GetComponent<FadeInOut>();
        int calls = 0;
        // For a second, as the full-damage rebuild does: asked every frame until its callback runs.
        for (int frame = 0; frame < 60; frame++)
        {
            if (calls == 0)
            {
                fade.FadeOut(() => calls++);
            }
            Do("wait 0.0167");
        }
        Assert.Equal(1, calls);
    }
}
