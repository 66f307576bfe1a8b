/*
 * Task step whose start completes immediately. Its coroutine first waits for Unity's cache and
 * skips bundles whose PlayerPrefs hash matches. It loads bundles whose URL contains "local" from
 * the project's Android bundle build folder. Each asset's uppercased file name, without extension,
 * is mapped to its bundle name in PlayerPrefs. It then shows the elapsed time and bundle count on
 * the splash screen and completes. A second coroutine shows the downloaded bytes of one request
 * until it finishes.
 */
using UnityEngine;
using System.Collections;
using zaltanix.corebase;
using UnityEngine.Networking;
using zaltanix.game.ui;
using System.Collections.Generic;
using System.Diagnostics;
using Zenject;

namespace zaltanix.kernel
{
    public class TaskLoadLocalBundles : zaltanix.taskmanager.Task
    {
        public SplashScreen splashScreen;
        [Inject]
        private IGameStaticModel gameModel;

        private int descargados = 0;


        protected override void DoStart()
        {
            Complete();
        }

        private IEnumerator DownloadBundles()
        {
            while (!Caching.ready)
                yield return null;

            System.Diagnostics.Stopwatch watch = new Stopwatch();
            watch.Start();
            foreach (string bundleName in gameModel.Bundles)
            {
                BundleModel model = gameModel.GetBundleModel(bundleName);

                // The hash is stored before the request is sent, so the next run skips this bundle
                // whatever this download's outcome.
                if (PlayerPrefs.GetString(model.name, string.Empty).Equals(model.hash))
                    continue;
                else
                    PlayerPrefs.SetString(model.name, model.hash);

                UnityWebRequest request;
                if (model.URL.ToLower().Contains("local"))
                {   
                    string url =  "file:///" + Application.dataPath + "/Bundles/Build/Android/" + model.name;
                    request = UnityWebRequest.GetAssetBundle(url, model.HASH, model.CRC);
                }   
                else 
                    continue;

                yield return request.Send();

                if (request.isError)
                    splashScreen.downloadingText.text = "Error " + request.error;


                AssetBundle bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;


                string[] names = bundle.GetAllAssetNames();
                for (int i = 0; i < names.Length; i++)
                {
                    string[] split = names[i].Split(new char[] { '/' });
                    // For example, assets/ui/icon.png gives the key ICON, mapped to this bundle's
                    // name. A file name without a dot makes Substring throw.
                    string justName = split[split.Length - 1];
                    string resourceName = justName.Substring(0, justName.LastIndexOf('.'));
                    PlayerPrefs.SetString(resourceName.ToUpper(), model.name);
                }

                // Unload(false) frees the bundle but keeps any assets already loaded from it.
                bundle.Unload(false);
                descargados++;
            }

            watch.Stop();
            splashScreen.downloadingText.text = "Tiempo de descarga" + watch.Elapsed.TotalMilliseconds + "ms--" + watch.Elapsed.TotalSeconds + "sec Descargados" + descargados;

            Complete();
        }

        private IEnumerator UpdateProgress(string bundleName, UnityWebRequest request)
        {
            while (!request.isDone)
            {
                splashScreen.downloadingText.text = "Downloading: " + bundleName + " : " + request.downloadedBytes;
                yield return null;
            }
        }
    }
}
