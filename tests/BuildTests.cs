/*
 * Two smoke tests on a fresh World start. After one second, no child of the GUI object except Fade
 * may be shown and no error may be logged. Sending RateApp must open the popup with the rating
 * question.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void StartsWithEveryMenuHiddenAndNoError()
	{
		World.Start();
		World.Line("wait 1");
		// Fade is the only GUI child allowed to stay active at start; the failing menu's name is
		// the assertion message.
		foreach (Transform Menu in GameObject.Find("GUI").transform) Assert.False(Menu.gameObject.activeSelf && Menu.name != "Fade", Menu.name);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void RateAppAsksInThePopup()
	{
		World.Start();
		World.Line("send RateApp");
		Assert.True(World.Shown("Popup"));
		Assert.Equal("RATE THE GAME", World.Text("PopupHeadText"));
		Assert.Equal("RATE", World.Text("PopupTwo1Text"));
		Assert.Equal("NO", World.Text("PopupTwo2Text"));
	}
}
