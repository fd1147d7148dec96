/*
 * Plays the ending that follows the asteroid belt, step by step back to the main menu, and times
 * how long each guardian message stays on screen. Shows polls the host's screen text until a name
 * appears. Find looks for a child by name, inactive ones included, in a directly instantiated
 * ending.
 */
using UnityEngine;
using Xunit;
using LanleVo.Progress;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {
    public class EndingTests {

        private static void Shows(string name, float seconds) {
            // Checks every 0.1 game seconds; once the budget is used up, the test fails and prints
            // the whole screen.
            for (float t = 0f; !Host.Screen().Contains(name); t += 0.1f) {
                Assert.True(t < seconds, name + " never showed:\n" + Host.Screen());
                Host.Run(0.1f);
            }
        }

        [Fact]
        public void BeltWayOnPlaysTheEndingBackToTheMainMenu() {
            Play.Fresh();
            Play.Save(GameState.MARS_COMPLETED, GameMode.HARD);
            Play.Start();
            Play.Choose(Orbit.AsteroidBeltOrbit);
            Assert.Contains("AsteroidBelt", Host.Screen());
            // Loading the next orbit straight from the belt, with progress at MARS_COMPLETED in
            // hard mode, should bring up the hard ending with the guardian theme.
            GlobalObject.Instance.ApplicationManager.HideReportAndLoadNextOrbit(Vector2.zero);
            Shows("TerraSquadEndingOrbitHard(Clone) (0.00, 0.00)  sound GuardianTheme", 4f);
            Assert.True(GlobalObject.Instance.LeftInput.IsHeldAtHome && GlobalObject.Instance.RightInput.IsHeldAtHome);
            Assert.DoesNotContain("AsteroidBelt", Host.Screen());
            foreach (string step in new[] { "Guardian ", "GuardianMessage1", "GuardianMessage2", "GuardianMessage3",
                                            "JupiterBackground", "TeaserMessage1", "TeaserMessage2", "JupiterTeaser" }) {
                Shows(step, 10f);
            }
            Assert.DoesNotContain("GuardianBackground", Host.Screen());
            Animator pupil = GameObject.Find("Pupil").GetComponent<Animator>();
            // The pupil's animator is off when the teaser shows and comes on within 1.1 seconds.
            Assert.False(pupil.enabled);
            Host.Run(1.1f);
            Assert.True(pupil.enabled);
            Shows("CreditsRoll", 5f);
            Assert.DoesNotContain("JupiterTeaser", Host.Screen());
            Shows("StartButton", 12f);
            Assert.DoesNotContain("TerraSquadEndingOrbit", Host.Screen());
            Assert.True(Host.RunUntil(() => !GlobalObject.Instance.RightInput.IsHeldAtHome, 5f));
        }

        [Fact]
        public void EachMessageShowsForItsOwnWait() {
            Play.Fresh();
            Play.Start();
            GameObject prefab = EndingOrbit.Build(false);
            // The waits are set on the prefab before Instantiate, so the clone uses them.
            Scene.Set(prefab.GetComponent<GuardianOrbitController>(), "messageWait",
                new[] { WaitTime.NONE, WaitTime.ZERO, WaitTime.TWO_500, WaitTime.EIGHTEEN });
            GameObject ending = Object.Instantiate(prefab);
            float end = Time.time + 20f;
            GameObject[] messages = { Find(ending, "GuardianMessage1"), Find(ending, "GuardianMessage2"), Find(ending, "GuardianMessage3") };
            float[] shown = new float[3];
            float lastShown = 0f;
            while (!Find(ending, "JupiterBackground").activeSelf && Time.time < end) {
                Host.Frame();
                for (int i = 0; i < messages.Length; i++) {
                    if (messages[i].activeSelf) {
                        // No more than one message may be shown in any frame.
                        Assert.Single(messages, m => m.activeSelf);
                        // Each frame's deltaTime is added to the time of the message shown in that
                        // frame.
                        shown[i] += Time.deltaTime;
                        lastShown = Time.time;
                    }
                }
            }
            // The three messages are expected to last about 1, 0.02 and 2.5 seconds, each within
            // 0.03.
            Assert.Equal(new[] { 1f, 0.02f, 2.5f }, shown, (a, b) => Mathf.Abs(a - b) < 0.03f);
            // After the last message goes away, about 2 seconds pass before JupiterBackground
            // becomes active.
            Assert.InRange(Time.time - lastShown, 1.9f, 2.1f);
        }

        private static GameObject Find(GameObject root, string name) {
            // Passing true includes inactive children; the first match in hierarchy order is
            // returned, or null if there is none.
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
                if (t.name == name) return t.gameObject;
            }
            return null;
        }
    }
}
