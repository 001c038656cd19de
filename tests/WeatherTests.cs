using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WeatherTests : GameTest
{
	static readonly FieldInfo sections = typeof(Weather).GetField("weatherForHourSections", BindingFlags.NonPublic | BindingFlags.Instance);
	static Weather.WeatherTypes[] Sections => (Weather.WeatherTypes[])sections.GetValue(Weather.weather);

	static float Volume(UnityEngine.Audio.AudioMixerGroup group, string name)
	{
		group.audioMixer.GetFloat(name, out float db);
		return db;
	}

	static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);

	// The rain and sun cheats blend sky, light and rain sound over six seconds; wind comes in
	// through raised panes and a candle's flame leans into it; ambient and master volumes follow the
	// windows and the sfx setting.
	[Fact]
	public void RainAndSunBlendAndAmbienceFollows()
	{
		Weather w = Weather.weather;
		AmbientAudio ambient = Object.FindObjectOfType<AmbientAudio>();
		Run("click 500 500", "type needcash");
		Buy(2, 0);
		Run("click " + AnchorOn("Window"), "type developer", "type sun", "wait 6");
		Assert.Contains("\nweather sunny 1.00  rain 0.00  wind 0.00", screen);
		Assert.True(w.lightSource.color == w.sunnyLightColor);
		Assert.False(ambient.rainAudio.isPlaying);
		Run("type rain", "wait 1");
		Assert.Matches("\nweather rain 0.[45]\\d  rain 0.[45]\\d", screen);
		Near(0.5f, Weather.weatherTypeLerp);
		Assert.True(w.lightSource.color == Color.Lerp(w.sunnyLightColor, w.rainyLightColor, Weather.weatherTypeLerp));
		Assert.True(w.skyRenderer.sharedMaterial.GetColor("_Color") == Color.Lerp(w.sunnySkyColor, w.rainySkyColor, Weather.weatherTypeLerp));
		Assert.True(ambient.rainAudio.isPlaying);
		Near(0.5f, ambient.rainAudio.volume);
		Run("wait 4");
		Assert.True(w.lightSource.color == w.rainyLightColor);
		Near(1, ambient.rainAudio.volume);
		Near(1, w.GetRainLerp());

		Assert.True(w.outsideWindMag > 0);
		Assert.Equal(0, w.windMag);
		Near(20 * Mathf.Log10(0.1875f), Volume(ambient.outdoorsGroup, "OutsideVolume"));
		Near(20 * Mathf.Log10(0.5f), Volume(Object.FindObjectOfType<MasterAudio>().masterGroup, "MasterVolume"));
		foreach (string window in new[] { "0", "1" })
		{
			Run("press FocusController._ChangeViewToTopLevel");
			Run("click " + At("Window", window), "set FurnitureView.visualFloatZeroSlider 1");
		}
		Assert.True(w.windMag > 0);
		Transform flame = Object.FindObjectOfType<CandleAnimations>().flame.transform;
		for (int i = 0; i < 300 && w.windMag < 0.05f; i++) Run("wait 1");
		float lean = 0;
		for (int i = 0; i < 30; i++)
		{
			Run("wait 0.1");
			lean = Mathf.Max(lean, (flame.localRotation * Vector3.forward - Vector3.forward).magnitude);
			Assert.InRange(flame.localScale.x, 0.8f, 1.2f);
		}
		Assert.True(lean > 0.02f);
		Near(0, Volume(ambient.outdoorsGroup, "OutsideVolume"));
		Run("type sun", "wait 7");
		Assert.Equal(0, w.GetRainLerp());
		Assert.False(ambient.rainAudio.isPlaying);
	}

	// The schedule holds 240 quarter minutes of the hour, a fifth to three fifths of them rain,
	// the same for the whole hour; the weather follows the quarter minute of the clock, unless a
	// cheat has set it.
	[Fact]
	public void ScheduleByTheClock()
	{
		Weather.WeatherTypes[] hour = Sections;
		Assert.Equal(240, hour.Length);
		Assert.InRange(hour.Count(x => x == Weather.WeatherTypes.rain), 48, 144);
		Weather.weather.GenerateWeatherSections();
		Assert.Equal(hour, Sections);
		int Index() => DateTime.Now.Minute * 4 + DateTime.Now.Second / 15;
		int i;
		do { i = Index(); Run("wait 0.1"); } while (i != Index());
		Assert.Equal(hour[i], Weather.weatherType);

		Array.Fill(Sections, Weather.WeatherTypes.rain);
		Run("wait 0.1");
		Assert.Equal(Weather.WeatherTypes.rain, Weather.weatherType);
		Array.Fill(Sections, Weather.WeatherTypes.sunny);
		Run("wait 0.1");
		Assert.Equal(Weather.WeatherTypes.sunny, Weather.weatherType);
		Run("type developer", "type rain");
		Run("wait 1");
		Assert.Equal(Weather.WeatherTypes.rain, Weather.weatherType);
	}
}
