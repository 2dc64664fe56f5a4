/*
 * On Awake, stores this object's AudioSource in a static field and plays it. Unless the active
 * scene has build index 2, it first loads that scene's clip from Selected_BGM.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetBGM : MonoBehaviour {
    private static AudioSource audiosource;

    public void Awake() {
        audiosource = GetComponent<AudioSource>();
        if (SceneManager.GetActiveScene().buildIndex != 2) {
            AudioChange();
        }

        AudioPlay();
    }

    public void AudioChange() {
        // 現在遊んでいるシーンを更新
        var scene = SceneManager.GetActiveScene();

        // シーン番号ではなくSceneのListを確認するためにint型に変換
        var sceneNum = scene.buildIndex;

        //Sceneの序列とBGMの並びが異なるので修正
        switch (sceneNum) {
            case 1:
                sceneNum = 0;
                break;
            case 2:
                sceneNum = 2;
                break;
            case 3:
                sceneNum = 1;
                break;
        }

        // 決定したシーンでAudioClip選択するよう子の中のメソッドを呼び出す
        audiosource.clip = Selected_BGM.SetAudioClip(sceneNum);

        // A missing clip is only logged, and AudioPlay still runs afterwards.
        if (audiosource.clip == null) {
            Debug.Log("Audio_null");
        }
    }

    public void AudioPlay() {
        audiosource.Play();
    }

    public void AudioStop() {
        audiosource.Stop();
    }
}
