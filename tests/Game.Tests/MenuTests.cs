/*
 * Exercises the logo and menu scenes: scene forwarding, the fader, the animated background, the
 * car garage, the level map, ad pacing, and the exit and link buttons. Effects that reach the
 * platform, such as quitting, opening pages and showing ads, are checked through the text captured
 * by Output. Choices such as the selected car, the level and the last ad time persist in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void LogoForwardsToTheMenuAndDatesTheLastAdBack()
	{
		Host.Load("logo");
		Host.Frame();
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(-300f, PlayerPrefs.GetFloat("lastAdTime", 0));
		Assert.True(Find("Menu"));
	}

	[Fact]
	public void FaderFadesInAndFadeOutLoadsTheLevel()
	{
		Host.Load("menu");
		Host.Run(0.5f);
		Image img = Find<Image>("Fader");
		// Halfway through the fade-in the fader's alpha is about 0.5. Once the fade has finished,
		// the image is disabled.
		Assert.Equal(0.5f, img.color.a, 1);
		Host.Run(0.6f);
		Assert.False(img.enabled);
		// FadeOut keeps the current scene until the fade has completed and only then loads the
		// requested one.
		Find<Fader>("Fader").FadeOut("namibia");
		Host.Run(0.5f);
		Assert.True(img.enabled);
		Assert.Equal("menu", Application.loadedLevelName);
		Host.Run(0.6f);
		Assert.Equal("namibia", Application.loadedLevelName);
		Find<FinishScene>("FinishScene").ExitClick();
		Host.Run(1.1f);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void BackgroundRunsThroughTheSunriseColours()
	{
		Host.Load("menu");
		Menu m = Find<Menu>("Menu");
		Host.Run(4.5f);
		Host.Frame();
		// After 4.5 seconds the background is halfway between sunrise[1] and sunrise[2]. The extra
		// frame lets the colour update.
		Color c = m.AfricaBackground.color, want = Color.Lerp(m.sunrise[1], m.sunrise[2], 0.5f);
		Assert.Equal(want.r, c.r, 2);
		Assert.Equal(want.g, c.g, 2);
		// By about 16.5 seconds the colour sequence has ended, and the colour no longer changes.
		Host.Run(11);
		Color late = m.AfricaBackground.color;
		Host.Run(1);
		Assert.Equal(late, m.AfricaBackground.color);
	}

	[Fact]
	public void GarageShowsWrapsLocksAndSelectsCars()
	{
		Host.Load("menu");
		Host.Frame();
		Tap("Menu", "ShowCars");
		// The garage opens on the first car, and CarMinus wraps round to the last one, which is
		// still locked.
		Assert.Equal("Subaru", Find<Text>("car_desc").text);
		Assert.True(Find("flag0") && !Find("flag1"));
		Tap("Menu", "CarMinus");
		Assert.Equal("Bugatti", Find<Text>("car_desc").text);
		Assert.True(Find("flag1") && Find("btnCarIsLocked") && !Find("btnSelectCar"));
		Host.Run(1);
		// The garage model's spoiler opens to 330 degrees within one second.
		Assert.Equal(330f, Find("Spoiler2").transform.localEulerAngles.x, 1);
		Tap("Menu", "CarPlus");
		Assert.Equal("Subaru", Find<Text>("car_desc").text);
		// Leaving a car destroys its showroom model.
		Assert.False(Find("Bugatti(Clone)"));

		// Setting the unlock flag in prefs turns the locked button into a select button.
		PlayerPrefs.SetInt("Bugatti", 1);
		Tap("Menu", "CarMinus");
		Assert.True(!Find("btnCarIsLocked") && Find("btnSelectCar"));
		Tap("Menu", "SelectCar");
		Assert.Equal("Bugatti", PlayerPrefs.GetString("PlayerCar", ""));
		// Selecting the car stores its name and its number, then closes the garage controls.
		Assert.Equal(2, PlayerPrefs.GetInt("CarNumber", 0));
		Assert.True(Find("btnCars") && !Find("btnCarPlus"));

		Tap("Menu", "ShowCars");
		Assert.Equal("Bugatti", Find<Text>("car_desc").text);
		Tap("Menu", "ExitButton");
		// ExitButton in the garage returns to the start buttons rather than quitting.
		Assert.True(Find("btnStartLeft") && !Find("btnSelectCar"));
	}

	[Fact]
	public void StartOpensTheMapThenShowsAnAdAndStartsTheLevel()
	{
		// With CurrentLevel set to 3, the map shows only the point for level 3.
		PlayerPrefs.SetInt("CurrentLevel", 3);
		Host.Load("menu");
		Host.Frame();
		Tap("Menu", "StartButton");
		Host.Frame();
		Assert.True(Find("MapWindow") && Find("MapPoint3") && !Find("MapPoint1"));
		// A second StartButton tap shows an ad, and after the 1.1-second fade the level scene for
		// level 3 loads.
		string shown = Output(() => Tap("Menu", "StartButton"));
		Assert.Contains("interstitial shown", shown);
		Host.Run(1.1f);
		Assert.Equal("way3", Application.loadedLevelName);
	}

	[Fact]
	public void NoSecondAdWithin120Seconds()
	{
		Host.Load("menu");
		Host.Run(1);
		// An ad shown 60 seconds ago blocks a new one, and the stored time stays unchanged.
		PlayerPrefs.SetFloat("lastAdTime", Time.time - 60);
		Tap("Menu", "StartButton");
		Assert.DoesNotContain("interstitial", Output(() => Tap("Menu", "StartButton")));
		Assert.Equal(Time.time - 60, PlayerPrefs.GetFloat("lastAdTime", 0));
	}

	[Fact]
	public void ExitQuitsFromTheMenuOnlyAndLinksOpen()
	{
		Host.Load("menu");
		Host.Frame();
		Tap("Menu", "StartButton");
		// With the map open, ExitButton only closes the map. A second tap then quits.
		Assert.DoesNotContain("Quit", Output(() => Tap("Menu", "ExitButton")));
		Assert.False(Find("MapWindow"));
		Assert.Contains("Application.Quit", Output(() => Tap("Menu", "ExitButton")));
		Assert.Contains("vk.com", Output(() => Tap("Menu", "ClickVK")));
		Assert.Contains("youtube.com", Output(() => Tap("Menu", "ClickYoutube")));
	}

	[Fact]
	public void AdsAreCachedOnceAndShownOnce()
	{
		Host.Load("menu");
		Host.Frame();
		MidatorAppoDeal ad = Find<MidatorAppoDeal>("MidatorAppodeal");
		// A cached ad is shown only once, and a second call prints nothing. Loading the menu again
		// caches a fresh one.
		Assert.Contains("interstitial shown", Output(ad.ShowInterstitialAd));
		Assert.Equal("", Output(ad.ShowInterstitialAd));
		Host.Load("menu");
		Host.Frame();
		Assert.Contains("interstitial shown", Output(ad.ShowInterstitialAd));
	}
}
