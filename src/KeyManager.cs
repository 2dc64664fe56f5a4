using UnityEngine;

/// <summary>
/// Global hotkeys: Escape quits and B toggles audio muting.
/// </summary>
public class KeyManager : MonoBehaviour
{
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Esc_Button();
                }

                if (Input.GetKeyDown(KeyCode.B))
                {
                    // MuteStateChange is a coroutine, so it has to be started rather than called
                    // directly.
                    StartCoroutine(BGM_SE_MuteManagement.MuteStateChange());
                    Debug.Log($"AudioSetting_Canvas.MixerChange()");
                }
        }
        public void Esc_Button()
        {
            Application.Quit();
        }
}
