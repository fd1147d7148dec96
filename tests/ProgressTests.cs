using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Xunit;

using LanleVo.Progress;

namespace LanleVo.Tests {

    public class ProgressTests {

        public ProgressTests() {
            Play.Fresh();
            File.Delete(Path.Combine(Play.DataPath, "game.state"));
        }

        [Fact]
        public void BeatingTheNextOrbitMovesProgressOnAndItIsSavedAndLoaded() {
            SaveLoad.Load();
            Game game = Game.currentGame;
            Assert.Equal(GameState.NEW_GAME, game.CurrentState);
            Assert.Equal(GameMode.EASY, game.CurrentMode);

            Orbit[] orbits = { Orbit.MercuryOrbit, Orbit.VenusOrbit, Orbit.MarsOrbit, Orbit.AsteroidBeltOrbit };
            GameState[] states = { GameState.MERCURY_COMPLETED, GameState.VENUS_COMPLETED, GameState.MARS_COMPLETED, GameState.ASTEROID_BELT_COMPLETED };
            for (int i = 0; i < orbits.Length; i++) {
                game.ProgressGameState(game.CurrentState, orbits[i]);
                Assert.Equal(states[i], game.CurrentState);
            }

            game.currentMode = Game.FlipMode(game.currentMode);
            SaveLoad.Save();
            Game.currentGame = null;
            SaveLoad.Load();
            Assert.Equal(GameState.ASTEROID_BELT_COMPLETED, Game.currentGame.CurrentState);
            Assert.Equal(GameMode.HARD, Game.currentGame.CurrentMode);
        }

        [Fact]
        public void AnOrbitOutOfTurnLeavesProgressAlone() {
            var game = new Game();
            game.ProgressGameState(game.CurrentState, Orbit.VenusOrbit);
            Assert.Equal(GameState.NEW_GAME, game.CurrentState);
            game.ProgressGameState(game.CurrentState, Orbit.MercuryOrbit);
            game.ProgressGameState(game.CurrentState, Orbit.MercuryOrbit);
            Assert.Equal(GameState.MERCURY_COMPLETED, game.CurrentState);
        }

        [Fact]
        public void AForeignTypeInTheSaveFileIsRefused() {
            using (FileStream file = File.Create(Path.Combine(Play.DataPath, "game.state"))) {
                new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<int> { 1 });
            }
            Assert.Throws<SerializationException>(() => SaveLoad.Load());
        }
    }
}
