// The host's part: the campaign screen (stripes, books and coffins per level set) and the plainest
// CampaignCompleted scene.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterCampaign()
	{
		Player.RegisterScene("Campaign", BuildCampaign);
		Player.RegisterScene("CampaignCompleted", BuildCampaignCompleted);
	}

	/// <summary>A coffin prefab. Open ones have a collider on the coffins layer and a
	/// Coffin_ground renderer the pick hides; a glowing one has particles the script
	/// pre-simulates.</summary>
	static GameObject Coffin(string name, bool open, bool glow = false)
	{
		// Open coffins are boxes on the coffins layer; closed ones stay plain objects with no
		// collider, so a ray masked to that layer never hits them.
		GameObject coffin;
		if (open)
		{
			coffin = Build.Box(name, Vector3.zero, new Vector3(0.8f, 0.4f, 1.6f), null, Build.CoffinsLayer, name);
			// The ground sits 0.2 below the coffin's centre, which is the bottom face of the
			// 0.4-high box.
			GameObject ground = Build.Obj("Coffin_ground", new Vector3(0, -0.2f, 0), coffin.transform);
			Build.Add<MeshRenderer>(ground).material.mainTexture = Build.Tex("Coffin_ground");
		}
		else
		{
			coffin = Build.Obj(name, Vector3.zero);
			Build.Add<MeshRenderer>(coffin).material.mainTexture = Build.Tex(name);
		}
		if (glow)
		{
			// Glowing coffins get a child 0.3 above the coffin that carries both particle
			// components.
			GameObject particles = Build.Obj("Glow", new Vector3(0, 0.3f, 0), coffin.transform);
			Build.Add<ParticleEmitter>(particles);
			Build.Add<ParticleSystem>(particles);
		}
		// The script is given the object Player.MakePrefab returns, not the one built here.
		return Build.Prefab(coffin);
	}

	static GameObject Particle(string name)
	{
		GameObject g = Build.Obj(name, Vector3.zero);
		Build.Add<ParticleSystem>(g);
		return Build.Prefab(g);
	}

	static GameObject Stripe(string name)
	{
		GameObject g = Build.Obj(name, Vector3.zero);
		Build.Add<MeshRenderer>(g).material.mainTexture = Build.Tex(name);
		return Build.Prefab(g);
	}

	static void BuildCampaign()
	{
		// Straight down on the board, low enough that a dropped coffin is within the 10-unit ray
		// and high above the coffins still waiting at y = 10.
		Build.Camera(new Vector3(1.5f, 7, 0), new Vector3(90, 0, 0));
		GameObject menu = Build.Obj("CampaignMenu", Vector3.zero);
		CampaignMenuScript script = Build.Add<CampaignMenuScript>(menu);

		script.OddStripe = Stripe("OddStripe");
		script.EvenStripe = Stripe("EvenStripe");
		// There are nine books, matching RegisterLevels' books 1 to 9; book N is stored at index N
		// - 1.
		script.BookModels = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			GameObject book = Build.Obj("Book" + (i + 1), Vector3.zero);
			Build.Add<MeshRenderer>(book).material.mainTexture = Build.Tex("Book" + (i + 1));
			Build.Anim(book, "book_open");
			// Each book carries its own one-second appear sound.
			Build.Add<AudioSource>(book).clip = Build.Clip("BookAppear", 1f);
			script.BookModels[i] = Build.Prefab(book);
		}
		script.BookParticle = Particle("BookParticle");
		script.VampireAppearsParticle = Particle("VampireAppearsParticle");
		script.SilverParticle = Particle("SilverParticle");
		script.GoldParticle = Particle("GoldParticle");

		script.EmptyCoffin = Coffin("EmptyCoffin", true);
		script.SurrendedCoffin = Coffin("SurrendedCoffin", true);
		// Only the filled, silver and gold coffins glow. The empty, surrendered and
		// campaign-completed ones are open without particles.
		script.FilledCoffin = Coffin("FilledCoffin", true, true);
		script.SilverCoffin = Coffin("SilverCoffin", true, true);
		script.GoldCoffin = Coffin("GoldCoffin", true, true);
		script.CampaignCompletedCoffin = Coffin("CampaignCompletedCoffin", true);
		script.InactiveCoffin = Coffin("InactiveCoffin", false);
		// This is a mask, not a layer number: 1 << 9 = 512 selects the layer that Build.Box gave
		// every open coffin.
		script.CoffinsLayer = 1 << Build.CoffinsLayer;

		GameObject selector = Build.Obj("LevelSelectorParticle", Vector3.zero);
		Build.Add<ParticleSystem>(selector);
		// The selector starts inactive.
		selector.active = false;
		script.LevelSelectorParticle = selector;

		GameObject displayer = Build.Obj("AchievementDisplayer", Vector3.zero);
		// The displayer's GUITexture and text start disabled. Here the achievement_show animation
		// sits on the displayer itself, whereas BuildLevel puts it on the AchievementImage child.
		Build.Add<GUITexture>(displayer).enabled = false;
		Build.Anim(displayer, "achievement_show");
		GameObject text = Build.Obj("AchievementText", Vector3.zero, displayer.transform);
		Build.Add<GUIText>(text).enabled = false;
		script.AchievementDisplayer = displayer;

		script.BackButton = Build.Tex("BackButton", 160, 160);
		script.BackButtonSound = Build.Clip("BackButton");
		script.SelectLevelSound = Build.Clip("SelectLevel");
		script.WoodenCoffinAppear = Build.Clip("WoodenCoffinAppear");
		script.EmeraldCoffinAppear = Build.Clip("EmeraldCoffinAppear");
		script.GoldCoffinAppear = Build.Clip("GoldCoffinAppear");
		script.PositiveAchievementSound = Build.Clip("PositiveAchievement");
		script.NegativeAchievementSound = Build.Clip("NegativeAchievement");
	}

	static void BuildCampaignCompleted()
	{
		// The scene holds only a camera, 10 units back from the origin and facing along +z.
		Build.Camera(new Vector3(0, 0, -10), Vector3.zero);
	}
}
