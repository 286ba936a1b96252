using UnityEngine;
using Xunit;

public class Job12SitSleepTests
{
	static T Furniture<T>(string name, Vector3 at, Vector2 size) where T : Surface
	{
		SpriteRenderer r = Program.SpriteObject(name, GameObject.Find("Surfaces").transform, at, name, 100);
		return Program.BoxSurface<T>(r.gameObject, size, Vector2.zero);
	}

	[Fact]
	public void ACharacterSitsOnAChairSleepsInABedStandsWhenPickedUpAndTheSofaBedToggles()
	{
		Program.Register();
		Program.Clip("characterSleepAdult");
		ChairSurface chair = null;
		BedSurface bed = null;
		GameObject sofa = null;
		Scene.Restaurant(() =>
		{
			chair = Furniture<ChairSurface>("Chair", new Vector3(2, 1, 0), new Vector2(1.4f, 1.4f));
			bed = Furniture<BedSurface>("Bed", new Vector3(-3, 2.5f, 0), new Vector2(3, 1));
			sofa = Job15ToggleTests.Thing("SofaBed", new Vector3(4.5f, 3, 0), "SofaBed");
			Job15ToggleTests.Animate<AnimatedSofaBedSprite>(sofa);
			sofa.AddComponent<TappableItem>();
		});
		Character anton = Scene.Character(new Vector3(0, 2, 0));
		Character other = Scene.Character(new Vector3(4, 2, 0));
		Host.Run(0.5f);

		Scene.Drag(anton.gameObject, chair.transform.position - new Vector3(0, 0.4f, 0));
		Assert.Same(chair.transform, anton.transform.parent);
		Assert.True(chair.taken && anton.isSittingDown);
		Assert.Equal("Character_Anton_LegLeft_Sitting", anton.leftLegSpriteRenderer.sprite.name);
		Assert.Equal("Character_Anton_Face_Happy", anton.GetComponent<FaceExpressions>().FaceSpriteRenderer.sprite.name);
		Scene.Drag(other.gameObject, chair.transform.position - new Vector3(0, 0.4f, 0));
		Assert.NotSame(chair.transform, other.transform.parent);

		Scene.Drag(anton.gameObject, bed.transform.position - new Vector3(0, 0.3f, 0));
		Assert.False(chair.taken);
		Assert.True(bed.taken && anton.isSleeping);
		Assert.Equal(90, anton.transform.eulerAngles.z, 1);
		Assert.Equal("Character_Anton_LegLeft_Sleeping", anton.leftLegSpriteRenderer.sprite.name);
		Assert.True(anton.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.True(Job15ToggleTests.Playing("characterSleepAdult"));

		Scene.Drag(anton.gameObject, new Vector3(0, -3.5f, 0));
		Assert.False(anton.isSleeping || bed.taken);
		Assert.Equal(0, anton.transform.eulerAngles.z, 1);
		Assert.Equal("Character_Anton_LegLeft_Default", anton.leftLegSpriteRenderer.sprite.name);
		Assert.False(Job15ToggleTests.Playing("characterSleepAdult"));

		Assert.IsType<SofaSurface>(sofa.GetComponent<Surface>());
		Scene.Tap(sofa.transform.position);
		Assert.IsType<BedSurface>(sofa.GetComponent<Surface>());
		Assert.Equal("SofaBed_2", sofa.GetComponent<SpriteRenderer>().sprite.name);
		Scene.Tap(sofa.transform.position);
		Assert.IsType<SofaSurface>(sofa.GetComponent<Surface>());
		Assert.Equal("SofaBed", sofa.GetComponent<SpriteRenderer>().sprite.name);
	}
}
