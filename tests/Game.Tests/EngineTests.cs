/*
 * Tests the loading icon's animation by setting its private timing fields, enabling it, and
 * stepping the engine host's player loop to check its height and vertical scale at rest, mid-jump
 * and after landing.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EngineTests
	{
		/// <summary>
		/// Writes a private instance field by reflection; a misspelled name gives a null FieldInfo
		/// and a NullReferenceException.
		/// </summary>
		static void Serialize(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>The loading icon, driven by the player loop: squashed when enabled, jumps once the squash time has passed, lands squashed again.</summary>
		[Fact]
		public void LoadingIconJumpsAfterItsSquashTime()
		{
			string root = Path.Combine(Path.GetTempPath(), "engine-tests-" + Path.GetRandomFileName());
			EngineHost.Reset();
			EngineHost.Init(root, Path.Combine(root, "persistent"));
			Application.targetFrameRate = 10;
			GameObject icon = new GameObject("LoadingIcon");
			// Kept inactive so every field is set before enabling the component applies the
			// squashed pose.
			icon.SetActive(false);
			Loading2IconAnimation animation = icon.AddComponent<Loading2IconAnimation>();
			Serialize(animation, "jump_scale_time_", 0.2f);
			Serialize(animation, "jump_time_", 1.0f);
			Serialize(animation, "height_", 100f);
			Serialize(animation, "jump_y_scale_", 0.5f);
			Serialize(animation, "wait_time_", 0.5f);

			icon.SetActive(true);
			Assert.Equal(0.5f, icon.transform.localScale.y);
			Assert.Equal(0f, icon.transform.localPosition.y);

			// Seven steps are expected to pass the 0.5 wait and reach the jump's peak region.
			for (int i = 0; i < 7; i++)
			{
				EngineHost.Step();
			}
			Assert.Equal(1f, icon.transform.localScale.y);
			Assert.True(icon.transform.localPosition.y > 50f);

			// Five more steps are expected to finish the jump and land.
			for (int i = 0; i < 5; i++)
			{
				EngineHost.Step();
			}
			Assert.Equal(0f, icon.transform.localPosition.y);
			Assert.Equal(0.5f, icon.transform.localScale.y);
			EngineHost.Reset();
		}
	}
}
