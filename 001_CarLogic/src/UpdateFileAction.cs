/*
 * Holds one multicast string delegate for file-update listeners. Init resets it to a no-op so
 * invoking it never meets null, adding removes first so a callback is registered once, and
 * ClearActions drops every listener.
 */
using System;
using UnityEngine;

    public class UpdateFileAction : Singleton<UpdateFileAction> ,IInit 
    {
        public Action<string> updateFile;
        public void Init()
        {
            this.updateFile = new Action<string>((url) => { });
        }
        public void AddUpdateFileListener(Action<string> callback)
        {
            updateFile -= callback;
            updateFile += callback;
        }

        public void RemoveUpdateFileListener(Action<string> callback)
        {
            updateFile -= callback;
        }
        public void ClearActions()
        {
            Init();
        }

    }
