/*
 * Persists Game.currentGame as a binary file under Application.persistentDataPath. Load has to run
 * before anything reads currentGame; when no file exists it starts a fresh Game with NEW_GAME on
 * EASY.
 */
namespace LanleVo.Progress {

	using System;
	using System.IO;
	using System.Runtime.Serialization;

	using UnityEngine;
	using System.Runtime.Serialization.Formatters.Binary;

	public static class SaveLoad {

		private static readonly string GAME_STATE_FILE = Path.Combine( Application.persistentDataPath, "game.state" );

		/// <summary>
		/// Deserialization is limited to Game, GameState and GameMode, matched by full type name.
		/// Any other type named in the stream throws SerializationException.
		/// </summary>
		private sealed class GameStateBinder : SerializationBinder {
			public override Type BindToType( string assemblyName, string typeName ) {
				if ( typeName == typeof( Game ).FullName ) { return typeof( Game ); }
				if ( typeName == typeof( GameState ).FullName ) { return typeof( GameState ); }
				if ( typeName == typeof( GameMode ).FullName ) { return typeof( GameMode ); }
				throw new SerializationException( "Unexpected type in game state file: " + typeName );
			}
		}

		public static void Save() {
			BinaryFormatter bf = new BinaryFormatter();
			
			// File.Create overwrites any existing save.
			FileStream file = File.Create( GAME_STATE_FILE );

			bf.Serialize( file, Game.currentGame );
			file.Close();
		}

		public static void Load() {
			if ( File.Exists( GAME_STATE_FILE ) ) {
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new GameStateBinder();
				using FileStream file = File.Open( GAME_STATE_FILE, FileMode.Open );
				
				// A corrupt file or foreign type throws here and leaves currentGame unchanged; the
				// file is closed all the same.
				Game.currentGame = (Game)bf.Deserialize( file );
			} else {
                Game.currentGame = new Game();
            }
		}

	}

}
