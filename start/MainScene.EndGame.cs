// The main scene's end of a run: the end menu with its labels and gem icons, the kill camera, the
// magic boxes, the level contraption and mission cash-in, the sell-missions popup.
using UnityEngine;

public partial class MainScene
{
	void BuildEndGame()
	{
		SessionController._EndGame e = session.endGame;
		e.killCam = killCam;
		endMenu = Scenes.Obj("end menu", ui, 0, 0, -10);
		GameObject endToggle = Scenes.Obj("end toggle", ui);
		Scenes.Toggle(endToggle, endMenu);
		e.endGameMenu = endToggle;
		Transform m = endMenu.transform;
		e.scoreLabel = Scenes.Label("score", m, "0m", 0, 200);
		e.highScoreLabel = Scenes.Label("best", m, "0m", 0, 140);
		e.gemsLabel = Scenes.Label("run gems", m, "0", 0, 80);
		e.gemIconTop = Scenes.Sprite("gem icon top", m, "gem", 30, 30).transform;
		e.gemIconBottom = Scenes.Sprite("gem icon bottom", m, "gem", 30, 30).transform;
		UILabel newBest = Scenes.Label("new best", m, "new best!", 0, 170);
		UILabel oldBest = Scenes.Label("best caption", m, "best:", -100, 140);
		e.stuffToShowIfHighScore = new UIWidget[] { newBest };
		e.stuffToShowIfLowScore = new UIWidget[] { oldBest, e.highScoreLabel };
		e.totalGemsLabels = new[] { new SessionController._EndGame._GemAndLabel { label = Scenes.Label("total gems", m, "0", 0, 20) } };
		e.playAgainButton = Scenes.MessageButton("end play again", m, session.gameObject, "PlayAgain", 0, -100, "play again");
		e.playAgainButton.AddComponent<UIButtonKeys>();
		e.garageButton = Scenes.Button("end garage", m, 0, -180, "garage");
		e.garageButton.AddComponent<UIButtonKeys>();
		Scenes.MessageButton("end menu button", m, session.gameObject, "BackToMenu", 0, -260, "menu");
		e.sellMissionsGroup = Scenes.Obj("end sell missions", m).transform;
		GameObject bg = Scenes.Obj("global bg", ui);
		Scenes.Toggle(bg, Scenes.Sprite("global bg sprite", ui, "dark", 1280, 720).gameObject);
		e.globalBg = bg;
		e.flash = Scenes.Sprite("flash", ui, "white", 1280, 720).gameObject;
		TweenColor flashFade = e.flash.AddComponent<TweenColor>();
		flashFade.from = Color.white;
		flashFade.to = new Color(1, 1, 1, 0);
		flashFade.duration = 0.5f;
		e.flash.AddComponent<Flash>();
	}
}
