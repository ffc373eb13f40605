/*
 * Keeps parsed dialog resources keyed by name. LoadFromString parses XML text into a new root
 * through a fresh DialogReader, wraps it in a DialogResource and stores it. Load first gets the
 * text from a generic resource adapter and turns a missing file into a FileNotFound result.
 * GetDialog and Contains look resources up, and Reset empties the store.
 */
using System;
using System.Collections.Generic;
using Core;
using GameMessages;

namespace Talkative
{
    public class DialogStorage
    {
        protected Dictionary<string, DialogResource> resources = new Dictionary<string, DialogResource>();

        public DialogStorage() { }

        public void Reset()
        {
            resources.Clear();
        }

        /// <summary>
        /// Returns null and logs a warning when the key is unknown.
        /// </summary>
        public DialogResource GetDialog(string key)
        {
            DialogResource res;
            if (resources.TryGetValue(key, out res))
                return res;
            else
            {
                Debug.LogWarning(MessageType.Talkative, "Cannot find dialog resource (@GetDialog): Key=" + key);
                return null;
            }
        }

        public bool Contains(string key)
        {
            return resources.ContainsKey(key);
        }

        /// <summary>
        /// Dictionary.Add throws for a key that is already stored, after the text has already been
        /// parsed, so each key can be loaded only once until Reset. The log line shows the key and
        /// the character count of the text.
        /// </summary>
        public DialogResource LoadFromString(string textData, string key)
        {
            DialogReader reader = new DialogReader();
            RootNode root = null;
            reader.Read(textData, ref root);

            DialogResource retRes = new DialogResource(key, root);
            resources.Add(key, retRes);

            Debug.Log(MessageType.Talkative, "[CCCCCC]    | {0} ({1:n0})[-]", key, textData.Length);
            return retRes;
        }

        /// <summary>
        /// Close runs whether OpenText or parsing succeeds or fails. A FileNotFoundException
        /// becomes the FileNotFound result. Any other exception, including a duplicate key from
        /// LoadFromString, is logged and rethrown.
        /// </summary>
        public DialogResult Load<ResourceIOAdapter>(string filename) where ResourceIOAdapter : IResource, new()
        {
            DialogResult result = DialogResult.OK;
            try
            {
                ResourceIOAdapter resourceIO = new ResourceIOAdapter();
                try
                {
                    string textAssetText = resourceIO.OpenText(filename);
                    LoadFromString(textAssetText, filename);
                }
                finally
                {
                    resourceIO.Close();
                }
            }
            catch (System.IO.FileNotFoundException fe)
            {
                Debug.LogError(MessageType.Talkative, "Load: File not found! filename=" + filename);
                Debug.LogError(MessageType.Talkative, fe.Message);
                return DialogResult.FileNotFound;
            }
            catch (Exception e)
            {
                Debug.LogError(MessageType.Talkative, "Load: File I/O error! filename=" + filename);
                Debug.LogError(MessageType.Talkative, e.Message);
                throw e;
            }

            if (result != DialogResult.OK)
                Debug.LogError(MessageType.Talkative, "Load Error: " + result);
            return result;
        }
    }
}
