namespace ELROREL.Core.Manager
{
    using System.Collections.Generic;
    using UnityEngine;
    using ELROREL.Core.Data;
    using ELROREL.UI;

    /// <summary>
    /// Opens the UI prefabs under PathData.UI_PATH as children of Global.ManagerObject.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Every UI opened through OpenUI, kept until CloseUIAndClearUIBuffer.
        /// </summary>
        private List<UIBuffer> _uiBuffers = new List<UIBuffer>();

        private MySwitchScene _switchScene = null;

        private MyAlert _alert = null;

        #region 打开及关闭

        /// <summary>
        /// A closed one of this path kept in the buffer is shown again; otherwise the prefab is
        /// instantiated.
        /// </summary>
        public GameObject OpenUI(string path)
        {
            for (int i = 0; i < _uiBuffers.Count; i++)
            {
                GameObject buffer = _uiBuffers[i].buffer;
                if (_uiBuffers[i].path == path && buffer != null && !buffer.activeSelf)
                {
                    buffer.SetActive(true);
                    return buffer;
                }
            }
            GameObject go = InstantiateUI(path);
            _uiBuffers.Add(new UIBuffer(path, go));
            return go;
        }

        public T OpenUI<T>(string path) where T : Component
        {
            return OpenUI(path).GetComponent<T>();
        }

        /// <summary>
        /// Hides it; it stays in the buffer for the next OpenUI of its path.
        /// </summary>
        public void CloseUI(GameObject go)
        {
            go.SetActive(false);
        }

        /// <summary>
        /// Destroys it and removes it from the buffer.
        /// </summary>
        public void CloseUIAndClearUIBuffer(GameObject go)
        {
            _uiBuffers.RemoveAll(item => item.buffer == go);
            Destroy(go);
        }
        #endregion

        #region 通用界面

        /// <summary>
        /// The one scene transition; made hidden, so that Play(0) plays it in.
        /// </summary>
        public MySwitchScene SwitchScene()
        {
            if (_switchScene == null)
            {
                _switchScene = InstantiateUI("MySwitchScene").GetComponent<MySwitchScene>();
                _switchScene.myGameObject.SetActive(false);
            }
            return _switchScene;
        }

        /// <summary>
        /// The one alert box; made hidden, its Show shows it.
        /// </summary>
        public MyAlert Alert()
        {
            if (_alert == null)
            {
                _alert = InstantiateUI("MyAlert").GetComponent<MyAlert>();
                _alert.myGameObject.SetActive(false);
            }
            return _alert;
        }

        public void Tips(string text)
        {
            InstantiateUI("MyTips").GetComponent<MyTips>().SetText(text);
        }
        #endregion

        public static Vector3 WorldPositionToUIPosition(Vector3 world, Camera camera)
        {
            Vector3 position = camera.WorldToScreenPoint(world);
            position.z = 0f;
            return position;
        }

        private GameObject InstantiateUI(string path)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(PathData.UI_PATH + path));
            go.transform.SetParent(Global.ManagerObject.transform, false);
            return go;
        }
    }
}
