/*
 * Builds one background-music dropdown per configured entry from the user's audio files, and gives
 * other scripts the clip chosen for an entry. On the first Awake of the process it converts each
 * mp3 in the BGM folder to wav and deletes the mp3. It then loads every wav, sorted by name, as a
 * clip and builds the dropdowns. Later Awakes reuse the static lists and only rebuild the
 * dropdowns. bgmname_list and bgm_clip_list stay index-aligned, with index 0 as "Defalt_BGM".
 * bgmDropdownValue_List holds each entry's selected index, where 0 means that entry's built-in
 * clip.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BayatGames.SaveGameFree;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NAudio;
using NAudio.Wave;

public class Selected_BGM : MonoBehaviour {
    // データのセーブキー名
    private const string bgm_name_data = "bgm_name_data";

    // ドロップダウンの選択肢のオプションにしたいListを用意
    // 今回はScene名
    [SerializeField] private string[] sceneBGMEntry;

    [SerializeField] private AudioClip[] bgmDefaltClip;

    //[ドロップダウン]プレハブ
    [SerializeField] private GameObject bgmDropdownObj;

    //[ドロップダウン]オブジェクトに親オブジェクトが必要、親オブジェクトの登録
    [SerializeField] private Transform bgmDropdownObj_Parent;

    [SerializeField] private AudioSource defaltbgm_audiosource;

    //wavファイル
    //path
    private const string BGM_PATH = @"\..\YOUR_RESOURCES\BGM\";

    // リスト化
    private static List<string> bgmname_list;

    // リスト化
    private static List<AudioClip> bgm_clip_list;

    private List<GameObject> bgmDropdownObj_List;

    private static List<int> bgmDropdownValue_List;

    private static List<AudioClip> bgmDefaltClip_List;

    /// <summary>
    /// Static, so it stays true across scene loads and the folder is scanned and converted only
    /// once per run.
    /// </summary>
    private static bool OnlyAwakeLoadBGM;

    [SerializeField] private AudioSource titlebgm_audiosource;

    //ミュート表示
    [SerializeField] private Image audio_image;
    [SerializeField] private Sprite[] audio_sprite;

    void  Awake() {
        bgmDropdownObj_List = new List<GameObject>();

        if (!OnlyAwakeLoadBGM) {
            bgmname_list = new List<string>();

            //mp3読み込みよう
            bgm_clip_list = new List<AudioClip>();

            bgmDropdownValue_List = new List<int>();

            //ゲーム内に設定されているものも保存
            bgmDefaltClip_List = new List<AudioClip>(bgmDefaltClip);

            // Index 0 of both lists is the default entry, which keeps names and clips aligned so
            // that a dropdown index selects its clip directly.
            bgmname_list.Add("Defalt_BGM");

            bgm_clip_list.Add(defaltbgm_audiosource.clip);

            StartCoroutine(GetBGM());

            OnlyAwakeLoadBGM = true;
        }
        else {
            StartCoroutine(CreateBGMEntry());
        }
    }

    IEnumerator Convert_mp3_to_wav(string name) {
        // 変換先の書式
        //SampleRateをUnityの仕様に合わせ44100に
        //ビットレートは16bit、チャネル数はモノラル(1)
        var desiredFormat = new WaveFormat(44100, 16, 1);

        var reader = new Mp3FileReader(Application.dataPath + BGM_PATH + name + ".mp3");

        using (var conversionStream = new WaveFormatConversionStream(desiredFormat, reader)) {
            // The wav is written next to the mp3 under the same base name.
            WaveFileWriter.CreateWaveFile(Application.dataPath + BGM_PATH + name + ".wav", conversionStream);
        }

        yield return null;
    }

    //Unity起動時にBGMフォルダを確認、データを作成
    IEnumerator GetBGM() {
        //フォルダ取得
        var di = new DirectoryInfo(Application.dataPath + BGM_PATH);

        //Mp3*をList化
        var fileinfo = new List<FileInfo>();
        fileinfo.AddRange(di.GetFiles("*.mp3"));

        foreach (var a in fileinfo) {
            // Each conversion writes its whole file before its only yield, so files are converted
            // one after another.
            yield return StartCoroutine(Convert_mp3_to_wav(Path.GetFileNameWithoutExtension(a.Name)));
        }

        foreach (var file in fileinfo) {
            // The read-only flag is cleared first because FileInfo.Delete refuses read-only files;
            // after this the folder holds only wavs for later runs.
            if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                file.Attributes = FileAttributes.Normal;
            }

            file.Delete();
        }

        //Wav*をList化
        var wav_files = new List<FileInfo>();
        wav_files.AddRange(di.GetFiles("*.wav"));

        //ファイル名でソート
        wav_files.Sort((FileInfo x, FileInfo y) => x.Name.CompareTo(y.Name));

        foreach (var a in wav_files) {
            //path作成
            //注意File://[絶対パス]
            var path = "File://" + a;
            var www = new WWW(path);

            //一時停止（読み取り完了まで）
            yield return www;

            //追加
            bgm_clip_list.Add(www.GetAudioClip(true, true));
            // Commas are stripped from the shown name, so "a,b.wav" is listed as "ab"; this
            // stripped name is what gets saved and matched later.
            bgmname_list.Add(Path.GetFileNameWithoutExtension(path).Replace(",", ""));
        }

        StartCoroutine(CreateBGMEntry());
    }

    IEnumerator CreateBGMEntry() {
        // Text用のListを作成
        var sceneNames = sceneBGMEntry.ToList();

        // Each name in sceneBGMEntry gets a dropdown, and its saved choice is keyed by
        // bgm_name_data plus that name.
        foreach (var name in sceneBGMEntry) {
            var text_prefab_obj = Instantiate(bgmDropdownObj);
            text_prefab_obj.transform.SetParent(bgmDropdownObj_Parent, false);

            //データのセーブキー名にシーン名を使用することでシーン遷移し別の値になることを防ぎたい
            text_prefab_obj.GetComponentInChildren<TextMeshProUGUI>().text = " " + name;

            var drp = text_prefab_obj.GetComponentInChildren<TMP_Dropdown>();
            drp.ClearOptions();
            drp.AddOptions(bgmname_list);

            //ここで初期化チェック
            //リストにAddOptionsするGameObject() の生成完了を確認
            yield return null;

            // ゲームデータからDropdownにセットするOptionのindexを調べる
            //文字列の前に定義したName(キー)を連結
            var savedBgmName = SaveGame.Load(bgm_name_data + name, "Defalt_BGM");

            //リスト内に格納されたOptionStringAsset[number] と文字列が同じOptionがあるかチェック
            if (bgmname_list.Contains(savedBgmName)) {
                //Optionがあったらindex(添字、index number)を返す。
                drp.value = bgmname_list.IndexOf(savedBgmName);
            }
            else {
                //なかったら0
                drp.value = 0;

                //ジャンルが保存されている文字列の置き換え
                BayatGames.SaveGameFree.SaveGame.Save(bgm_name_data + name, "Defalt_BGM");
            }

            // DropdownのValueが変更された時(Dropdownをタップして別の選択肢を選んだ時)に
            // 選択の保存と試聴が実行されるように登録
            drp.onValueChanged.AddListener((int a) => {
                //文字列で入れ替えられるように修正
                BayatGames.SaveGameFree.SaveGame.Save(bgm_name_data + name, drp.captionText.text);
                // sceneNames.IndexOf(name) returns the first match, so duplicate scene names all map
                // to the first scene's slot.
                Debug.Log("bgm_name_data-> " + drp.captionText.text + ":" + sceneNames.IndexOf(name));

                StartCoroutine(TestBGM_Play(sceneNames.IndexOf(name), drp.value));
            });

            //Playした時に配列番号と数値番号を合わせる
            bgmDropdownValue_List.Add(drp.value);

            //ここで初期化チェック
            //リストにAddOptionsするGameObject() の生成完了を確認
            yield return null;
        }

        yield return null;
        // Once every entry is built, the title track is restarted with entry 0's clip.
        TestBGM_Stop();
        
    }

    //audiosourceにclip入れてplayへ
    IEnumerator TestBGM_Play(int i, int drp_value) {
        // The new choice is recorded before the clip is picked, so SetAudioClip(i) sees a 0 and
        // returns entry i's built-in clip.
        bgmDropdownValue_List[i] = drp_value;

        if (titlebgm_audiosource != null) {
            titlebgm_audiosource.Stop();
        }

        if (defaltbgm_audiosource.isPlaying) {
            defaltbgm_audiosource.Stop();
        }

        yield return null;

        if (drp_value == 0) {
            defaltbgm_audiosource.clip = SetAudioClip(i);
        }
        else {
            // Any other value selects a loaded track directly; value 2 plays the second wav in
            // sorted order.
            defaltbgm_audiosource.clip = bgm_clip_list[drp_value];
        }

        defaltbgm_audiosource.Play();
    }

    //audiosourceにclip入れてstopへ
    public void TestBGM_Stop() {
        defaltbgm_audiosource.Stop();

        var Clip = SetAudioClip(0);

        if (titlebgm_audiosource != null) {
            titlebgm_audiosource.Stop();
            titlebgm_audiosource.clip = Clip;
            titlebgm_audiosource.Play();
        }
    }

    // 他スクリプトから呼ばれる関数、List<AudioClip>と呼び出されたシーン数からClipを返す
    public static AudioClip SetAudioClip(int scene_num) {
        Debug.Log("scene_num:" + scene_num);

        if (bgmDropdownValue_List[scene_num] == 0) {
            return bgmDefaltClip_List[scene_num];
        }

        return bgm_clip_list[bgmDropdownValue_List[scene_num]];
    }
}
