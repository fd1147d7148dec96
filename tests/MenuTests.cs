/*
 * Tests the menus as a player drives them. These cover the main menu's start, credits and
 * difficulty buttons, the orbit-select pages that flip between orbits, the credits roll and its
 * warp back, and which bodies may press buttons. Full runs start with Play.Start and act through
 * Hit or Play.Punch. The later tests build an orbit on its own with Stage and set Game.currentGame
 * directly. Part walks down from the object named Scene, while Shown and Centred find pages by
 * where their first child sits.
 */
using System.IO;

using UnityEngine;
using Xunit;

using LanleVo.Menu;
using LanleVo.Progress;
using LanleVo.Start;

namespace LanleVo.Tests {

    public class MenuTests {

        /// <summary>
        /// The save file is checked for by name under Play.DataPath.
        /// </summary>
        private static readonly string SaveFile = Path.Combine(Play.DataPath, "game.state");

        public MenuTests() {
            Play.Fresh();
        }

        [Fact]
        public void PunchingStartOpensOrbitSelectWhosePagesTurnToTheChosenOrbit() {
            Play.Start();
            // The punch at (-2, 1.5) uses the left fist. It must save the game, lock the other two
            // buttons, play the start button's sound, and put the menu effect at the punch point.
            Hit(-2f, 1.5f);
            Assert.True(File.Exists(SaveFile));
            Assert.False(Part("MainMenuOrbit/CreditsButton").GetComponent<Collider2D>().enabled);
            Assert.False(Part("MainMenuOrbit/DifficultySlider").GetComponent<Collider2D>().enabled);
            Assert.True(Part("MainMenuOrbit/StartButton").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(new Vector2(-2f, 1.5f), (Vector2)GameObject.Find("MenuEffect").transform.position);

            // Orbit select replaces the main menu within 2 s. About 1.4 s later the Mercury page
            // is upright, and pages are read only once both fists are free.
            Assert.True(Host.RunUntil(() => Part("OrbitSelectOrbit").activeSelf, 2f));
            Assert.False(Part("MainMenuOrbit").activeSelf);
            Host.Run(1.4f);
            Assert.Equal(Quaternion.identity, Part("OrbitSelectOrbit/MercuryPage").transform.rotation);
            Free();
            Host.Run(2f);
            Assert.Equal("Mercury", Shown().name);

            Play.Punch(false, new Vector2(3f, 0f));
            Host.Run(3f);
            // A right punch at x 3 turns to the locked Venus page, and a left punch at x -3 turns
            // back.
            Assert.Equal("VenusLocked", Shown().name);
            Play.Punch(true, new Vector2(-3f, 0f));
            Host.Run(3f);
            Assert.Equal("Mercury", Shown().name);
            Play.Punch(true, new Vector2(-0.5f, 0.5f));
            // A punch near the middle chooses the shown page and loads its orbit within 2 s.
            Assert.True(Host.RunUntil(() => GameObject.Find("MercuryOrbit(Clone)") != null, 2f));
            Assert.False(Part("OrbitSelectOrbit").activeSelf);
        }

        [Fact]
        public void TheReadmesPunchOnAPageLoadsItsOrbitAndLeavesTheRotatorsAlone() {
            Play.Start();
            Hit(-2f, 1.5f);
            Host.Run(10f);
            AudioSource rotator = Part("OrbitSelectOrbit/BackRotator").GetComponent<AudioSource>();
            // These touches are in screen pixels, unlike the world points of Hit. The drag from
            // (210, 420) must load Mercury without starting the back rotator's sound.
            Host.TouchDown(1, 210f, 420f);
            Host.TouchMove(1, 400f, 800f);
            Host.Run(0.1f);
            Host.TouchMove(1, 480f, 1020f);
            Assert.False(Host.RunUntil(() => rotator.isPlaying, 2f));
            Assert.NotNull(GameObject.Find("MercuryOrbit(Clone)"));
        }

        [Fact]
        public void TheSliderFlipsTheModeWhichTheNextChoiceSavesForTheHardMap() {
            Play.Start();
            GameObject slider = Part("MainMenuOrbit/DifficultySlider");
            Hit(-0.5f, -1f);
            // The slider punch changes the live mode to HARD at once, but the save still holds
            // EASY.
            Assert.Equal(GameMode.HARD, Game.currentGame.CurrentMode);
            Assert.True(slider.GetComponent<AudioSource>().isPlaying);
            Assert.True(slider.GetComponent<Animator>().GetBool("isHard"));
            Assert.False(slider.GetComponent<Animator>().GetBool("isEasy"));
            Assert.Equal(GameMode.EASY, Saved().CurrentMode);

            Host.Run(1f);
            Play.Punch(false, new Vector2(0.5f, -1f));
            Assert.Equal(GameMode.EASY, Game.currentGame.CurrentMode);
            Assert.True(slider.GetComponent<Animator>().GetBool("isEasy"));
            Play.Punch(true, new Vector2(-0.5f, -1f));
            Play.Punch(false, new Vector2(2f, 1.5f));
            // The punch at (2, 1.5), the credits button, is the choice that writes HARD. The
            // dictionary then maps Mercury to the hard map.
            Assert.Equal(GameMode.HARD, Saved().CurrentMode);
            Assert.Equal("MercuryOrbitHard", GameObject.Find("OrbitDictionary").GetComponent<OrbitDictionary>().GetOrbitFor(Orbit.MercuryOrbit).name);
        }

        [Fact]
        public void TheCreditsRollThenWarpsBackToAnUnlockedMainMenu() {
            Play.Start();
            Hit(2f, 1.5f);
            Assert.False(Part("MainMenuOrbit/StartButton").GetComponent<Collider2D>().enabled);
            // The credits appear within 1.1 s with the Earth hidden. Two seconds later the
            // ApplicationManager's sound is below full volume.
            Assert.True(Host.RunUntil(() => Part("CreditsOrbit").activeSelf, 1.1f));
            float shown = Time.time;
            Assert.False(Part("Earth").activeSelf);
            Host.Run(2f);
            Assert.True(Part("ApplicationManager").GetComponent<AudioSource>().volume < 1f);

            Assert.True(Host.RunUntil(() => GameObject.Find("Warp") != null, Menus.CREDITS_ROLL_SECONDS));
            // The warp appears CREDITS_ROLL_SECONDS after the credits were shown, give or take 0.1
            // s.
            Assert.InRange(Time.time - shown, Menus.CREDITS_ROLL_SECONDS - 0.1f, Menus.CREDITS_ROLL_SECONDS + 0.1f);
            Host.Run(1.1f);
            Assert.False(Part("CreditsOrbit").activeSelf);
            Assert.True(Part("MainMenuOrbit").activeSelf);
            Assert.True(Part("Earth").activeSelf);
            foreach (string button in new[] { "StartButton", "CreditsButton", "DifficultySlider" }) {
                // After the warp, every button's collider must be on again.
                Assert.True(Part("MainMenuOrbit/" + button).GetComponent<Collider2D>().enabled);
            }
        }

        [Fact]
        public void ClickingCloseLeavesTheCreditsAtOnce() {
            Play.Start();
            Play.Punch(false, new Vector2(2f, 1.5f));
            Host.Run(1f);
            // The click at pixel (960, 1800) puts the warp at (3.5, 7) without waiting for the
            // roll to finish.
            Host.Click(960f, 1800f);
            Assert.Equal(new Vector2(3.5f, 7f), (Vector2)GameObject.Find("Warp").transform.position);
            Host.Run(1.1f);
            Assert.False(Part("CreditsOrbit").activeSelf);
            Assert.True(Part("MainMenuOrbit").activeSelf);
            Assert.True(Part("Earth").activeSelf);
        }

        [Fact]
        public void PagesWrapAndFlipAtMostOnceASecond() {
            Game.currentGame = Scene.Set(new Game(), "currentState", GameState.MARS_COMPLETED);
            GameObject orbit = Stage(Menus.OrbitSelect);
            OrbitSelectController controller = orbit.GetComponent<OrbitSelectController>();
            Host.Run(2f);
            // With MARS_COMPLETED, the backward flip from Mercury wraps to AsteroidBelt. The
            // forward flip right after it is ignored, since it comes within a second.
            controller.FlipBackward();
            controller.FlipForward();
            Host.Run(4f);
            Assert.Equal("AsteroidBelt", Shown().name);
            controller.FlipForward();
            Host.Run(4f);
            // Flipping forward from the last page wraps back to Mercury.
            Assert.Equal("Mercury", Shown().name);
        }

        [Fact]
        public void NoFlipBeforeTheFirstPageShowsSoOnePageIsShownAtATime() {
            Game.currentGame = new Game();
            OrbitSelectController controller = Stage(Menus.OrbitSelect).GetComponent<OrbitSelectController>();
            Host.Run(1.2f);
            // A flip at 1.2 s, before the first page shows, is ignored, so only Mercury ends up
            // centred and the next flip reaches Venus.
            controller.FlipForward();
            Host.Run(4f);
            Assert.Equal(new[] { "Mercury" }, Centred());
            controller.FlipForward();
            Host.Run(4f);
            Assert.Equal(new[] { "VenusLocked" }, Centred());
        }

        [Fact]
        public void OnlyAFistWorksTheMenus() {
            Game.currentGame = new Game();
            Stage(Menus.OrbitSelect);
            Stage(parent => Menus.MainMenu(parent, out MainMenu _));
            Host.Run(4f);
            GameObject rock = Scene.Make("Rock", null, 0f, 0.5f, "Enemy");
            rock.Body(RigidbodyType2D.Dynamic);
            rock.Add<CircleCollider2D>("m_Radius", 0.2f);
            // The body tagged Enemy visits the right side, the slider and the middle. None of
            // these may turn a page, change the mode or start any sound.
            foreach (Vector2 at in new[] { new Vector2(3f, 0f), new Vector2(0f, -1f), new Vector2(0f, 0.5f) }) {
                rock.transform.position = at;
                Host.Run(0.2f);
            }
            Assert.Equal("Mercury", Shown().name);
            Assert.Equal(GameMode.EASY, Game.currentGame.CurrentMode);
            Assert.Empty(System.Array.FindAll(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying));

            rock.tag = "PlayerFist";
            rock.transform.position = new Vector2(0f, -3f);
            Host.Run(0.2f);
            // Once retagged PlayerFist, the same body brought up from below onto the slider does
            // flip the mode to HARD.
            rock.transform.position = new Vector2(0f, -1f);
            Host.Run(0.2f);
            Assert.Equal(GameMode.HARD, Game.currentGame.CurrentMode);
        }

        /* >>> Helpers <<< */

        /// <summary>Runs until both fists are released.</summary>
        private static void Free() {
            // Polls for up to 20 s, first until RightInput exists and then until neither input is
            // held at its home.
            Assert.True(Host.RunUntil(() => GlobalObject.Instance.RightInput != null &&
                !GlobalObject.Instance.LeftInput.IsHeldAtHome && !GlobalObject.Instance.RightInput.IsHeldAtHome, 20f));
        }

        /// <summary>A quick punch at a world point with the fist of that half of the screen, to see what it sets off.</summary>
        private static void Hit(float x, float y) {
            // Touch id 1 drives the left fist and id 2 the right, chosen by the sign of x. The
            // touch starts at that fist's home, is dragged to the point, held 0.3 s and released.
            int id = x < 0f ? 1 : 2;
            Play.Touch(id, x < 0f ? MainOrbit.LEFT_FIST_HOME : MainOrbit.RIGHT_FIST_HOME);
            Play.Move(id, new Vector2(x, y));
            Host.Run(0.3f);
            Host.TouchUp(id);
        }

        private static GameObject Part(string path) {
            Transform part = GameObject.Find("Scene").transform;
            foreach (string name in path.Split('/')) {
                // Each name is looked up among direct children only. A missing name gives null,
                // and the next step then fails.
                part = part.Find(name);
            }
            return part.gameObject;
        }

        /// <summary>The orbit-select page shown in the middle of the screen.</summary>
        private static GameObject Shown() {
            foreach (OrbitSelectItem item in Object.FindObjectsOfType<OrbitSelectItem>()) {
                Transform face = item.transform.GetChild(0);
                // A page counts as shown when its first child lies within 0.5 of (0, 0.5). The
                // first one found wins, and null means none.
                if (Vector2.Distance(face.position, new Vector2(0f, 0.5f)) < 0.5f) {
                    return face.gameObject;
                }
            }
            return null;
        }

        /// <summary>The names of the pages shown in the middle of the screen.</summary>
        private static string[] Centred() {
            // Unlike Shown, this returns every centred page, so a test can check that only one is
            // in the middle.
            return System.Array.ConvertAll(System.Array.FindAll(Object.FindObjectsOfType<OrbitSelectItem>(),
                item => Vector2.Distance(item.transform.GetChild(0).position, new Vector2(0f, 0.5f)) < 0.5f), item => item.transform.GetChild(0).name);
        }

        private static Game Saved() {
            Game now = Game.currentGame;
            // The save is loaded into Game.currentGame only to read it, and the live game is put
            // back afterwards.
            SaveLoad.Load();
            Game saved = Game.currentGame;
            Game.currentGame = now;
            return saved;
        }

        /// <summary>A menu orbit built alone in view of a camera and shown.</summary>
        private static GameObject Stage(System.Func<GameObject, GameObject> build) {
            if (Camera.main == null) {
                // An orthographic camera of size 8 is added only when there is no main camera, so
                // staging two menus shares one camera.
                Scene.Make("Camera", null, 0f, 0f, "MainCamera").Add<Camera>("orthographicSize", 8f);
            }
            GameObject orbit = build(null);
            orbit.SetActive(true);
            return orbit;
        }
    }
}
