/*
 * Collects candidate storage directories into the shared paths list, for code that searches for
 * files across locations. On Android it asks the current activity for its internal and external
 * files directories, through raw JNI and through AndroidJavaObject calls. It then probes three
 * fixed storage mount paths for the app's files folder and keeps the ones that exist. On every
 * platform Application.persistentDataPath is added last. Each add checks Contains first, so
 * calling InitPaths again adds no duplicates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class ManualPathFinder {
    private static string externalPath = "";
    private static string internalPath = "";
    private static string bundleIdentifier = "com.ZalvoLor.PokeClicker";
    public static List<string> paths = new List<string>();

    public static void InitPaths(){

        if(Application.platform == RuntimePlatform.Android)
        {
            // Method ids are looked up on ContextWrapper, which the activity extends, and are then
            // invoked on the activity object.
            IntPtr contextClass = AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr getFilesDirMethod = AndroidJNIHelper.GetMethodID(contextClass, "getFilesDir", "()Ljava/io/File;");
            IntPtr getExternalFilesDirMethod = AndroidJNIHelper.GetMethodID(contextClass, "getExternalFilesDir", "(Ljava/lang/String;)Ljava/io/File;");


            using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using(AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // A single null argument, so getExternalFilesDir(null) asks for the root of
                    // the app's external files directory.
                    jvalue[] _args = AndroidJNIHelper.CreateJNIArgArray(new object[] { null });
                    IntPtr fileInt = AndroidJNI.CallObjectMethod(activity.GetRawObject(),
                        getFilesDirMethod, new jvalue[0]);

                    IntPtr externalFileInt = AndroidJNI.CallObjectMethod(activity.GetRawObject(), getExternalFilesDirMethod, _args);

                    IntPtr fileClass = AndroidJNI.FindClass("java/io/File");
                    IntPtr getAbsPathMethod = AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");

                    // When external storage is unavailable the call returns a null reference, so
                    // externalPath stays null and is not added.
                    externalPath = externalFileInt == IntPtr.Zero ? null : AndroidJNI.CallStringMethod(externalFileInt, getAbsPathMethod, new jvalue[0]);

                    internalPath = AndroidJNI.CallStringMethod(fileInt, getAbsPathMethod, new jvalue[0]);
                    
                    Log.Info("Manual exexternalPath: " + externalPath);
                    Log.Info("Manual internalPath: " + internalPath);


                    if (!paths.Contains(internalPath))
                    {
                        paths.Add(internalPath);
                    }
                    if (externalPath != null && !paths.Contains(externalPath))
                    {
                        paths.Add(externalPath);
                    }

                    // Android alternative that doesn't need a second IntPtr
                    AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
                    AndroidJavaObject dir = context.Call<AndroidJavaObject>("getFilesDir");

                    string CanonicalPath = dir.Call<string>("getCanonicalPath");
                    Log.Info("CanonicalPath: " + CanonicalPath);
                    if (!paths.Contains(CanonicalPath))
                    {
                        paths.Add(CanonicalPath);
                    }

                    string possiblePath = null;
                    // Each fixed candidate is kept only if its directory exists when this runs.
                    possiblePath = GetPersistentDataPath
                        ("storage", "sdcard0", "Android", "data", bundleIdentifier, "files");

                    Log.Info("possiblePath1: " + possiblePath);
                    if(possiblePath != null)
                    {
                        if (!paths.Contains(possiblePath))
                        {
                            paths.Add(possiblePath);
                        }
                    }

                    
                    possiblePath = GetPersistentDataPath
                        ("storage", "sdcard1", "Android", "data", bundleIdentifier, "files");
                    Log.Info("possiblePath2: " + possiblePath);
                    if (possiblePath != null)
                    {
                        if (!paths.Contains(possiblePath))
                        {
                            paths.Add(possiblePath);
                        }
                    }


                    possiblePath = GetPersistentDataPath
                        ("mnt", "sdcard", "Android", "data", bundleIdentifier, "files");
                    Log.Info("possiblePath3: " + possiblePath);
                    if (possiblePath != null)
                    {
                        if (!paths.Contains(possiblePath))
                        {
                            paths.Add(possiblePath);
                        }
                    }
                }


            }

        }


        // Runs on every platform, so builds other than Android end up with only this path.
        if (!paths.Contains(Application.persistentDataPath))
        {
            paths.Add(Application.persistentDataPath);
        }


    }

    /// <summary>
    /// Joins the components with the platform separator plus a leading separator, so (mnt, sdcard,
    /// x) becomes /mnt/sdcard/x on Android. Returns null unless that directory exists.
    /// </summary>
    private static string GetPersistentDataPath(params string[] components)
    {
        string path = Path.DirectorySeparatorChar +
            string.Join(Path.DirectorySeparatorChar + "", components);

        if(!Directory.Exists(path))
        {
            return null;
        }

        return path;
    }

}
