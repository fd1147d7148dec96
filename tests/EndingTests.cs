using UnityEngine;
using Xunit;
using LanleVo.Start;
using LanleVo.Util;

namespace LanleVo.Tests {
    public class EndingTests {

        private static void Shows(string name, float seconds) {
            Assert.True(Host.RunUntil(() => Host.Screen().Contains(name), seconds), name + " never showed:\n" + Host.Screen());
        }

        [Fact]
        public void BeltWayOnPlaysTheEndingBackToTheMainMenu() {
            Play.Fresh();
            MainOrbit.Load();
            Host.Run(17f);
            ApplicationManager manager = GlobalObject.Instance.ApplicationManager;
            manager.LoadOrbit(Orbit.AsteroidBeltOrbit);
            Host.Run(3f);
            manager.LoadNextOrbit();
            Shows("sound GuardianTheme", 2f);
            Assert.True(GlobalObject.Instance.LeftInput.IsHeldAtHome && GlobalObject.Instance.RightInput.IsHeldAtHome);
            Assert.DoesNotContain("AsteroidBelt", Host.Screen());
            foreach (string step in new[] { "Guardian ", "GuardianMessage1", "GuardianMessage2", "GuardianMessage3",
                                            "JupiterBackground", "TeaserMessage1", "TeaserMessage2", "JupiterTeaser" }) {
                Shows(step, 10f);
            }
            Assert.DoesNotContain("GuardianBackground", Host.Screen());
            Animator pupil = GameObject.Find("Pupil").GetComponent<Animator>();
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
            MainOrbit.Load();
            Host.Frame();
            GameObject prefab = EndingOrbit.Build(false);
            Scene.Set(prefab.GetComponent<GuardianOrbitController>(), "messageWait",
                new[] { WaitTime.NONE, WaitTime.ZERO, WaitTime.TWO_500, WaitTime.EIGHTEEN });
            GameObject ending = Object.Instantiate(prefab);
            GameObject[] messages = { Find(ending, "GuardianMessage1"), Find(ending, "GuardianMessage2"), Find(ending, "GuardianMessage3") };
            float[] shown = new float[3];
            float lastHidden = 0f;
            while (!Find(ending, "JupiterBackground").activeSelf && Time.time < 30f) {
                Host.Frame();
                for (int i = 0; i < messages.Length; i++) {
                    if (messages[i].activeSelf) {
                        Assert.Single(messages, m => m.activeSelf);
                        shown[i] += Time.deltaTime;
                        lastHidden = Time.time;
                    }
                }
            }
            Assert.Equal(new[] { 1f, 0.02f, 2.5f }, shown, (a, b) => Mathf.Abs(a - b) < 0.03f);
            Assert.InRange(Time.time - lastHidden, 1.9f, 2.1f);
        }

        private static GameObject Find(GameObject root, string name) {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
                if (t.name == name) return t.gameObject;
            }
            return null;
        }
    }
}
