namespace LanleVo.Start {

    using UnityEngine;
    using UnityEngine.UI;

    using SVGImporter;

    using LanleVo.Menu;
    using LanleVo.Util;

    /// <summary>
    /// The menu orbits of the main scene: main menu, orbit select and credits, each built inactive under
    /// parent for ApplicationManager to show. What the fists punch is centred within x -3..3, y -1..1.5.
    /// </summary>
    public static class Menus {

        /// <summary>Where an orbit-select page turns about, and how far its button sits from that point.</summary>
        private const float PAGE_PIVOT_Y = 8f;
        private const float PAGE_RADIUS = 7.5f;
        public const float CREDITS_ROLL_SECONDS = 20f;

        public static GameObject MainMenu(GameObject parent, out MainMenu mainMenu) {
            GameObject orbit = Hidden("MainMenuOrbit", parent);
            GameObject effect = MainOrbit.Effect("MenuEffect", parent);
            GameObject start = Item("StartButton", orbit, -2f, 1.5f, false);
            GameObject credits = Item("CreditsButton", orbit, 2f, 1.5f, false);
            GameObject slider = Item("DifficultySlider", orbit, 0f, -1f, true, 1.2f);
            slider.Add<DifficultySlider>("sliderAnimator", slider.Add<Animator>(), "sliderSound", slider.Sound("DifficultySlide", 0.5f));
            mainMenu = orbit.Add<MainMenu>(
                "startButton", start.GetComponent<Collider2D>(), "creditsButton", credits.GetComponent<Collider2D>(),
                "difficultySlider", slider.GetComponent<Collider2D>(), "elements", new[] { start, credits, slider });
            start.Add<MainMenuButton>("effect", effect, "buttonSound", start.Sound("MenuButton", 0.5f),
                "orbitId", LanleVo.Orbit.OrbitSelect, "mainMenu", mainMenu, "buttonId", MainMenuButtonType.START);
            credits.Add<MainMenuButton>("effect", effect, "buttonSound", credits.Sound("MenuButton", 0.5f),
                "orbitId", LanleVo.Orbit.CreditsOrbit, "mainMenu", mainMenu, "buttonId", MainMenuButtonType.CREDIT);
            return orbit;
        }

        public static GameObject OrbitSelect(GameObject parent) {
            GameObject orbit = Hidden("OrbitSelectOrbit", parent);
            GameObject effect = MainOrbit.Effect("OrbitSelectEffect", parent);
            OrbitSelectController controller = orbit.Add<OrbitSelectController>(
                "mercuryOrbitSelect", Page("Mercury", orbit, LanleVo.Orbit.MercuryOrbit, effect),
                "venusOrbitSelect", Page("Venus", orbit, LanleVo.Orbit.VenusOrbit, effect),
                "marsOrbitSelect", Page("Mars", orbit, LanleVo.Orbit.MarsOrbit, effect),
                "asteroidBeltOrbitSelect", Page("AsteroidBelt", orbit, LanleVo.Orbit.AsteroidBeltOrbit, effect),
                "venusPlaceholder", Placeholder("Venus", orbit),
                "marsPlaceholder", Placeholder("Mars", orbit),
                "asteroidBeltPlaceholder", Placeholder("AsteroidBelt", orbit));
            // The rotators' inner edges stand more than a fist's width (1) beside the pages' (x ±1), so that
            // a fist pushed out of a page's side doesn't touch a rotator.
            foreach (bool forward in new[] { false, true }) {
                GameObject rotator = Item(forward ? "ForwardRotator" : "BackRotator", orbit, forward ? 3f : -3f, 0f, false, 1.5f);
                rotator.Add<OrbitSelectRotator>("orbitSelectController", controller,
                    "buttonSound", rotator.Sound("RotatorButton", 0.5f), "isForward", forward);
            }
            return orbit;
        }

        public static GameObject Credits(GameObject parent) {
            GameObject orbit = Hidden("CreditsOrbit", parent);
            GameObject roll = Scene.Make("CreditsRoll", orbit);
            roll.Add<CreditsRoll>();
            roll.Add<Text>("m_Text", "CREDITS");
            roll.Add<Animator>().AddEvent("", CREDITS_ROLL_SECONDS, "LoadMainMenu");
            GameObject close = Item("CloseButton", orbit, 3.5f, 7f, false);
            // In front of the touch areas and the play area, so that a click lands on it.
            close.transform.localPosition = new Vector3(3.5f, 7f, -1f);
            close.Add<CreditsCloseButton>("buttonSound", close.Sound("MenuButton", 0.5f), "orbitId", LanleVo.Orbit.MainMenu);
            return orbit;
        }

        private static GameObject Hidden(string name, GameObject parent) {
            GameObject orbit = Scene.Make(name, parent);
            orbit.SetActive(false);
            return orbit;
        }

        private static GameObject Item(string name, GameObject parent, float x, float y, bool trigger, float width = 2f) {
            GameObject item = Scene.Make(name, parent, x, y, TagsAndStrings.MENU_ITEM);
            item.Add<BoxCollider2D>("m_Size", new Vector2(width, 1f), "m_IsTrigger", trigger);
            item.Add<SpriteRenderer>().size = new Vector2(width, 1f);
            return item;
        }

        /// <summary>
        /// A page turns about a point above the screen: at rest its button is out of view above, turned
        /// half way round it shows at (0, PAGE_PIVOT_Y - PAGE_RADIUS).
        /// </summary>
        private static GameObject Turning(string page, string button, GameObject parent, out GameObject face) {
            GameObject turning = Scene.Make(page, parent, 0f, PAGE_PIVOT_Y);
            face = Scene.Make(button, turning, 0f, PAGE_RADIUS, TagsAndStrings.MENU_ITEM);
            face.Add<BoxCollider2D>("m_Size", new Vector2(2f, 2f));
            face.Add<SVGRenderer>().size = new Vector2(2f, 2f);
            return turning;
        }

        private static OrbitSelectItem Page(string name, GameObject parent, Orbit orbitId, GameObject effect) {
            GameObject page = Turning(name + "Page", name, parent, out GameObject face);
            face.Add<MenuItem>("effect", effect, "buttonSound", face.Sound("MenuButton", 0.5f), "orbitId", orbitId);
            return page.Add<OrbitSelectActiveItem>("buttonRenderer", face.GetComponent<SVGRenderer>(),
                "buttonCollider", face.GetComponent<Collider2D>(), "animator", page.Add<Animator>());
        }

        private static OrbitSelectItem Placeholder(string name, GameObject parent) {
            GameObject page = Turning(name + "PlaceholderPage", name + "Locked", parent, out GameObject face);
            return page.Add<OrbitSelectPlaceholder>("buttonRenderer", face.GetComponent<SVGRenderer>(),
                "buttonCollider", face.GetComponent<Collider2D>());
        }
    }
}
