/*
 * Loads, chooses and saves the single static Player. Initialize scans every candidate folder for
 * the temp, current and backup save files, decrypts each and keeps the most advanced player, or
 * creates a new one. Save only marks the data dirty; Commit then writes it encrypted to a temp
 * file and swaps it into place, keeping the previous save as a backup, and moves to another folder
 * when access is denied. Initialize must run first, since it sets the folder and the formatter and
 * cipher that Commit reuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/*
 *Class where all code for saving and loading player data
 */
public static class PlayerModel
{

    /// <summary>
    /// Null until Initialize runs and again after Delete; Commit locks on it.
    /// </summary>
    public static Player player = null;

    /// <summary>
    /// Set by Save and cleared by Commit at the start of a write, so several Saves between Commits
    /// produce one write.
    /// </summary>
    private static bool isDirty = false;


    private static string persistentDataPath;

    /// <summary>
    /// Both are recreated by each FindPlayer call and reused by Commit for writing.
    /// </summary>
    private static BinaryFormatter bf;
    private static RijndaelManaged crypto;

    /// <summary>
    /// Within a folder this order matters to Initialize: on equal progress the first file found
    /// wins, so temp outranks info.dat and its backup.
    /// </summary>
    private static readonly string[] fileNames = new string[] { "temp", "info.dat", "info.dat.old" };

    // Save files only hold a serialized string, so no type may be bound while reading them.
    private sealed class StringOnlyBinder : SerializationBinder
    {
        /// <summary>
        /// Any type lookup fails; FindPlayer catches the exception and skips that file.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    public static void Initialize()
    {
        ManualPathFinder.InitPaths();
        persistentDataPath = ManualPathFinder.paths[0];
        Log.Info("persistentDataPath: " + persistentDataPath);

        List<Player> playersFound = FindPlayers();

        // Highest ascension count wins, then higher level; e.g. a file at 2 ascensions, level 10
        // beats one at 1 ascension, level 50. Full ties keep the earlier file.
        foreach (Player playerFound in playersFound)
        {
            if (player == null)
            {
                player = playerFound;
            } else if (playerFound.numTimesAscended > player.numTimesAscended)
            {
                player = playerFound;
            } else if (playerFound.numTimesAscended == player.numTimesAscended &&
                playerFound.level > player.level)
            {
                player = playerFound;
            }
        }

        // No readable file in any folder gives a fresh player.
        if (player == null)
            player = Create();

    }


    private static List<Player> FindPlayers()
    {
        List<Player> players = new List<Player>();
        string path;
        Player player;

        //Add all the player files to list
        foreach (string persistantPath in ManualPathFinder.paths)
        {
            foreach (string fileName in fileNames)
            {
                // Folders are visited in ManualPathFinder order, each checked for all three names.
                path = Path.Combine(persistantPath, fileName);

                player = FindPlayer(path);
                if (player != null)
                {
                    players.Add(player);
                }
            }
        }

        return players;

    }

    //Deserialize player from file path.
    private static Player FindPlayer(string filepath)
    {
        // for saving and encrypting
        bf = new BinaryFormatter();
        bf.Binder = new StringOnlyBinder();
        crypto = new RijndaelManaged();

        // A missing file, undecryptable data, a non-string payload or bad JSON all yield null
        // rather than an exception.
        FileStream fs = null;
        CryptoStream cryptoStream = null;

        // load player if file exists
        if (File.Exists(filepath))
        {
            try
            {
                // port the file into the crypto stream
                fs = File.OpenRead(filepath);
                cryptoStream = new CryptoStream(fs, crypto.CreateDecryptor(GameConstants.KEY, GameConstants.IV), CryptoStreamMode.Read);


                // The payload is a single string holding the player as JSON, encrypted as a whole.
                string serializedPlayer = (string)bf.Deserialize(cryptoStream);
                Player player = JsonUtility.FromJson<Player>(serializedPlayer);
                player.fixup();
                return player;
            } catch (Exception e)
            {
                return null;
            } finally
            {

                if (cryptoStream != null)
                    cryptoStream.Close();
                if (fs != null)
                    fs.Close();
            }

        } else
        {
            return null;
        }
    }


    //Just mark as dirty.
    public static void Save()
    {
        // Nothing is written here; the player reaches disk only on the next Commit.
        isDirty = true;
        return;
    }

    public static void Delete()
    {
        foreach (string persistantPath in ManualPathFinder.paths)
        {
            foreach (string fileName in fileNames)
            {
                // File.Delete does not throw for a missing file; afterwards player is null until
                // Initialize runs again.
                File.Delete(Path.Combine(persistantPath, fileName));
            }
        }
        player = null;
        Log.Info("Deleting player");
    }

    private static void ReadyPlayerToSave()
    {
        // Copies the DateTimes into their serialized string twins in the current culture's format,
        // which fixup parses back.
        player.saveTime = Formulas.GetTime();

        player._lastAdWatchTime = player.lastAdWatchTime.ToString();
        player._lastSuperAdWatchTime = player.lastSuperAdWatchTime.ToString();
    }

    public static void Commit()
    {
        if (isDirty)
        {
            lock (player)
            {
                Log.Info("Commiting player:" + persistentDataPath);
                // Cleared before writing, so if this write throws, later Commits skip it until
                // Save is called again.
                isDirty = false;
                ReadyPlayerToSave();


                // tries indexes ManualPathFinder.paths and only moves forward across both fallback
                // branches.
                int tries = 0;
                bool success = false;
                do
                {

                    // declare file streams immediately outside of loop, and attempt to intialize them immediately so that
                    // later can assume they are not null;.
                    FileStream fs = null;
                    CryptoStream cryptoStream = null;

                    // save the player writing to file
                    string filepath = Path.Combine(persistentDataPath,
                                        "temp");

                    try
                    {
                        // if file not exists, lets create a new one
                        if (File.Exists(filepath) == false)
                        {

                            // Writes always go to temp first, so an interrupted write leaves
                            // info.dat untouched.
                            fs = File.Open(filepath, FileMode.Create);
                        } else
                        {
                            // otherwise file exists, so that open file
                            fs = File.Open(filepath, FileMode.Truncate);
                        }

                        // encrypt the file through a crypto stream
                        cryptoStream = new CryptoStream(fs, crypto.CreateEncryptor(GameConstants.KEY, GameConstants.IV),
                            CryptoStreamMode.Write);

                        // serialize the new file
                        bf.Serialize(cryptoStream, JsonUtility.ToJson(player));
                    } catch (System.UnauthorizedAccessException e)
                    {
                        Log.Info("Cannot Commit to path: " + filepath);
                        // Skips past the current folder: with paths A, B, C and A denied, tries
                        // goes from 0 to 1 and B is used; if B is then denied, C follows, and
                        // after C the index runs past the end, the path is null and the save
                        // fails.
                        while (persistentDataPath == ManualPathFinder.paths.ElementAtOrDefault(tries)) { tries += 1; }
                        persistentDataPath = ManualPathFinder.paths.ElementAtOrDefault(tries);
                        if (persistentDataPath == null)
                        {
                            throw new System.Exception("Cannot Commit Player. Ran out of paths to try.", e);
                        }
                        // continue jumps to the loop test; success is still false, so the write
                        // repeats in the new folder.
                        continue;
                    } catch (Exception e)
                    {
                        Log.Error("Failed to save: " + e);
                        throw e;
                    } finally
                    {
                        if (cryptoStream != null)
                            cryptoStream.Close();
                        if (fs != null)
                            fs.Close();
                    }


                    string newFilepath = Path.Combine(persistentDataPath, "info.dat");
                    try
                    {
                        // Makes temp the new info.dat, moving the previous one to info.dat.old.
                        File.Replace(filepath, newFilepath, Path.Combine(persistentDataPath, "info.dat.old"));
                        success = true;
                        continue;
                    } catch (System.IO.FileNotFoundException e)
                    {
                        Log.Info("Moving temp: " + filepath + " to: " + newFilepath);
                        // The first save in a folder has no info.dat to replace, so temp is simply
                        // renamed.
                        File.Move(filepath, newFilepath);
                        success = true;
                        continue;
                    } catch (System.UnauthorizedAccessException e)
                    {
                        Log.Info("Cannot Commit to path2: " + newFilepath);
                        while (persistentDataPath == ManualPathFinder.paths.ElementAtOrDefault(tries)) { tries += 1; } 
                        persistentDataPath = ManualPathFinder.paths.ElementAtOrDefault(tries);
                        if (persistentDataPath == null)
                        {
                            throw new System.Exception("Cannot Commit Player2. Ran out of paths to try.", e);
                        }
                        continue;

                    } catch (Exception e)
                    {
                        Log.Error("Failed to save: " + e);
                        throw e;
                    } finally
                    {

                    }


                } while (success == false);
            }
        }

    }




    // Create a new player
    private static Player Create()
    {
        Log.Info("Creating new player");
        player = new Player();
        player.SetupNewPlayer();

        // call to save function
        Save();
        return player;
    }




}
