/*
 * Pane for defining a named custom GM entry and saving it as JSON under the persistent data path.
 * OnActive only reads an existing file and writes its text to the error log. OnDraw switches
 * between an "add" button and the entry form through IsBuildGmView.
 */
using System;
using System.IO;
using SimpleJSON;
using UnityEngine;

    public class CommandGMCustom : CommandBase
    {
        /// <summary>
        /// Static and set when the class is first used, so every instance shares one file.
        /// </summary>
        public static string path = Application.persistentDataPath + "/customGm.wyd";
        private bool IsBuildGmView;
        private string tempGmName;
        private string tempGmVal;
        Vector2 scrollPosition = Vector2.zero;

        public CommandGMCustom()
        {
        }

        public override void OnActive(bool val)
        {
            base.OnActive(val);
            if (File.Exists(path))
            {
                var node = JSONNode.LoadFromFile(path);
                Debug.LogError(node.ToString());
            }
        }
        
        public override string CommandName()
        {
            return "自定义GM";
        }

        public override void OnDraw()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(100);
            // The add button opens the form and the back button closes it; each is only shown in
            // its own state.
            if(!IsBuildGmView && GUILayout.Button("新增GM"))
            {
                IsBuildGmView = true;
            }
            if(IsBuildGmView &&  GUILayout.Button("返回"))
            {
                IsBuildGmView = false;
            }
            GUILayout.EndHorizontal();
            if (IsBuildGmView)
            {
                OnBuildGmViewDraw();
            }
        }

        private void OnBuildGmViewDraw()
        {
            GUILayout.Label("为该GM命令起个名称:");
            tempGmName = GUILayout.TextField(tempGmName);
            GUILayout.Label("对应的GM命令（若多个命令以逗号分隔）");
            tempGmVal = GUILayout.TextField(tempGmVal);
            if(GUILayout.Button("保存"))
            {     
                // The value field starts as null, so an unedited field is treated as empty.
                var tempVal = (tempGmVal ?? string.Empty).Trim();
                // 存储时替换为英文逗号方便拆分
                tempVal = tempVal.Replace("，", ",");
                // Each save writes a new object holding only this name and value; nothing read
                // earlier is merged in.
                var node = new JSONClass();
                node.Add("name",new JSONData(tempGmName));
                node.Add("val",new JSONData(tempVal));
                node.SaveToFile(path);
            }
        }

        private void OnGmViewDraw()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.EndScrollView();
        }
    }
