/*
 * Runs one Game through the title scene and then a new pot, and checks small scene helpers only by
 * their effects: fading, turning, circling, bobbing, tinting, highlighting, resetting the camera
 * and throbbing. Each step starts from the state the previous step left, so reordering the steps
 * changes what each one sees.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The scene helpers that compute something, where their scenes hold them.</summary>
public class HelperTests
{
	[Fact]
	public void SceneHelpersDoTheirOneThing()
	{
		using (Game game = new Game())
		{
			Text title = game.FindAll<Text>().Single(t => t.name == "Title");
			// The title starts fully transparent and is fully opaque one second later.
			Assert.Equal(0, title.color.a);
			Transform plant = game.Find<PlantLoop>().transform;
			Quaternion turned = plant.rotation;
			Transform leaves = plant.GetChild(0);
			game.Do("wait 1");
			Assert.Equal(1, title.color.a);
			Assert.True(Quaternion.Angle(turned, plant.rotation) > 10);
			Assert.True(Quaternion.Angle(Quaternion.identity, leaves.localRotation) > 10);
			turned = plant.rotation;
			// A drag alone, with no game time passing, leaves the plant's rotation exactly as it
			// was.
			game.Do("drag 100 100 200 100");
			Assert.Equal(turned, plant.rotation);
			PlantLoop loop = game.Find<PlantLoop>();
			game.Do("press PlantLoop.pauseStarter", "wait 0.6");
			Assert.Same(loop._colorOptions[1]._materials[0], leaves.GetComponent<SkinnedMeshRenderer>().sharedMaterial);
			Assert.Equal(5.5f, Camera.main.orthographicSize, 3);
			Assert.DoesNotContain(game.FindAll<Text>(), t => t.name == "DesktopHint");

			game.NewPot("Fern");
			Transform snail = game.Find<Selector>().sTransforms[0];
			Image hover = game.Find<UIManager>().shimmeringMenu;
			Vector3 snailAt = snail.position, hoverAt = hover.transform.position;
			game.Do("wait 1");
			// Same distance from the vertical axis to three decimals, yet more than 5 degrees
			// further round: the snail circles the pot.
			Assert.Equal(new Vector3(snailAt.x, 0, snailAt.z).magnitude, new Vector3(snail.position.x, 0, snail.position.z).magnitude, 3);
			Assert.True(Vector3.Angle(new Vector3(snailAt.x, 0, snailAt.z), new Vector3(snail.position.x, 0, snail.position.z)) > 5);
			Assert.NotEqual(hoverAt.y, hover.transform.position.y);
			Text tip = game.FindAll<Text>().Single(t => t.name == "ToolTipBox");
			Color tint = game.Find<DayManager>().skybox.GetColor("_Tint");
			Assert.Equal(new Color(tint.r, tint.g, tint.b, 1), tip.color);
			Assert.Equal(40, game.Find<UIManager>().plantStatus.fontSize);

			Renderer ring = game.Find<Selector>().selectionHighlighter.GetComponentInChildren<Renderer>(true);
			game.Do(game.Tap(game.Plants()[0]));
			Assert.True(ring.enabled);
			game.Do(game.TapSnail());
			Assert.False(ring.enabled);

			// The FOV is set away from its usual value so that the check after the photo and album
			// steps shows they put it back to 60.
			Camera.main.fieldOfView = 45;
			game.Do("tap 540 100", "press UIManager.gotoPhoto", "press UIManager.doCapture", "wait 0.1", "press UIManager.gotoAlbum");
			Assert.Equal(60, Camera.main.fieldOfView);
			Assert.Same(game.Find<ShareButton>().shareImage, game.Find<ShareButton>().GetComponent<Image>().sprite);
			game.Do("press UIManager.goBack");

			game.Do("press UIManager.gotoReplenish", "wait 0.05");
			Image throb = game.Find<AlphaThrob>().img;
			float alpha = throb.color.a;
			game.Do("wait 0.3");
			Assert.True(throb.color.a < alpha);
			game.Do("press ReplenishUI.goBack");

			game.Do("press UIManager.gotoNursery", "wait 0.5");
			Assert.Null(GameObject.Find("RestoreButton"));
		}
	}
}
