/*
 * Records the mouse position once per physics step into static lists, with a running time, while
 * the local Photon player's nickname is "Player" and recording is on. HeatMapCrateing stops
 * recording and runs a chain of coroutines. The samples are written to a CSV file under app_path,
 * copied to integers and passed three times to Calc_Class.Calc. Then two PNG files named with the
 * same playDate stem are read and shown as sprites on two canvases. ReSet_Game hides the canvases
 * and reruns Start, which picks a new stem and empty lists; Calc_Start turns recording back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HeatMap_Calc;
using System.IO;
using System.Text;

public class GazeView : Photon.MonoBehaviour
{
    /// <summary>
    /// Folder relative to the working directory; every file path below is built as app_path, a
    /// backslash, playDate and a suffix.
    /// </summary>
    const string app_path = @".\YOUR_RECORD";

    public static List<float> Eyepos_x;//eyegaze_x位置座標を格納するリスト
    public static List<float> Eyepos_y;//eyegaze_y位置座標を格納するリスト
    /// <summary>
    /// One time stamp per sample, index-aligned with Eyepos_x and Eyepos_y; FixedUpdate appends to
    /// all three together.
    /// </summary>
    List<float> GameTime;
    float timer;
    string filename;
    string fileDate;
    int time;

    System.Threading.Thread thread;

    /// <summary>
    /// count is the number of samples since Start, countend freezes it when a heat map is
    /// requested, and countstop is 0 while recording and 1 once stopped.
    /// </summary>
    int count;
    int countend;
    int countstop;

    public GameObject image_canvas;
    public GameObject line_canvas;

    string playDate;
    string playTime;

    public static int stagenum;
    int see;

    Text HeatmapText;

    bool thisstage_flag;
    bool debugBool;
    bool once;

    Sprite image_bak;
    Sprite line_bak;

    Texture2D heatmapImage;
    Texture2D lineImage;

    public bool createPrimitive;
    string panelNum;

    public Camera camera;

    void Start() 
    {
        // The timestamp is the stem of every file name for the round, so each Start, including one
        // through ReSet_Game, gives new file names.
        playDate = System.DateTime.Now.ToString("yyyyMMdd_HHmmss");
        playTime = System.DateTime.Now.ToString("");
 
        debugBool = false;
        // sizeDelta is set to the screen's pixel size so the loaded images are drawn at screen
        // size.
        image_canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        line_canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        // countstop is not reset here, so after ReSet_Game that follows a heat map, recording
        // stays stopped until Calc_Start sets it to 0.
        count = 0;
        timer = 0f;

        // The lists are static, so replacing them here drops the old samples for every reader of
        // GazeView.Eyepos_x and Eyepos_y.
        Eyepos_x = new List<float>();
        Eyepos_y = new List<float>();
        GameTime = new List<float>();
    }

    public void ReSet_Game()
    {
        image_canvas.SetActive(false);
        line_canvas.SetActive(false);
        
        Start();
    }

    public void Calc_Start() 
    {
        countstop = 0;
    }

    public void HeatMapCrateing() 
    {
        StartCoroutine(CreateHeatMap());
    }

    private IEnumerator CreateHeatMap()
     {
        countend = count;
        // With countstop at 1, FixedUpdate adds no more samples, so the lists keep the countend
        // length while they are written out.
        countstop = 1;

        yield return null;

        Debug.Log("CreateHeatmap");

        //リストのデータ数に合わせる
        datacount = Eyepos_x.Count;

        //2次元配列の作成
        pos_calc = new int[Eyepos_x.Count, 2];
        //画面解像度
        resolution = new int[2];

        resolution[0] = Screen.width;
        resolution[1] = Screen.height;

        yield return StartCoroutine(EyeLog());

        // The cast truncates toward zero, e.g. a mouse x of 512.7 becomes 512.
        for (i = 0; i < Eyepos_x.Count; i++)
        {
            pos_calc[i, 0] = (int)Eyepos_x[i];
            pos_calc[i, 1] = (int)Eyepos_y[i];
        }

        // ReadPng in DelayMethod opens the PNG files with FileMode.Open, which throws if they do
        // not exist by the time this step is reached.
        yield return StartCoroutine(HeatMap_Calc_Method());
        yield return StartCoroutine(DelayMethod());
     }

    private IEnumerator HeatMap_Calc_Method() 
    {
        Calc_Class cc = new Calc_Class();
        // All three calls get the same samples, resolution, count, 30 and playDate; each one sets
        // a different one of the three bool arguments to true.
        cc.Calc(pos_calc, resolution, datacount, 30, true, false, false,playDate,"");
        cc.Calc(pos_calc, resolution, datacount, 30, false, true, false,playDate,"");
        cc.Calc(pos_calc, resolution, datacount, 30, false, false, true,playDate,"");

        heatmap_flag = 1;

        yield return null;
    }

    private IEnumerator DelayMethod()
     {
        // The last round's textures and sprites are released before new ones are made.
        if (heatmapImage != null) { Destroy(heatmapImage); Destroy(lineImage); Destroy(image_bak); Destroy(line_bak); }
        //物体のテクスチャを呼んで生成
        yield return heatmapImage = ReadPng(app_path + @"\"  + playDate + "_HM.png");
        // Yielding a texture, which Unity does not treat as a wait instruction, only delays by one
        // frame; each ReadPng call reads its file synchronously.
        yield return lineImage = ReadPng(app_path + @"\" + playDate + "_Line.png");

        image_canvas.SetActive(true);
        line_canvas.SetActive(true);

        // The rect covers the whole texture, and a pivot of Vector2.zero puts the pivot at the
        // sprite's bottom-left corner.
        Sprite mysprite = Sprite.Create(heatmapImage, new Rect(0, 0, heatmapImage.width, heatmapImage.height), Vector2.zero);
        Sprite mysprite2 = Sprite.Create(lineImage, new Rect(0, 0, lineImage.width, lineImage.height), Vector2.zero);
        image_bak = mysprite;
        line_bak = mysprite2;

        image_canvas.GetComponent<Image>().sprite = mysprite;
        line_canvas.GetComponent<Image>().sprite = mysprite2;

        yield return null;
     }

    void FixedUpdate()
     {
        // Samples are taken once per physics step, not once per rendered frame, and only on the
        // client whose Photon nickname is "Player".
        if (PhotonNetwork.player.NickName == "Player" && countstop == 0)
        {
          // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so with a 0.02 s step
          // the stored times run 0.02, 0.04, 0.06 and so on.
          timer += Time.deltaTime;
          GameTime.Add(timer);
          // Input.mousePosition is in screen pixels with the origin at the bottom-left, the same
          // space as the resolution written to the CSV.
          Eyepos_x.Add(Input.mousePosition.x);
          Eyepos_y.Add(Input.mousePosition.y);
          count++;
        }
     }


    private Vector3[] positionArray;
    /// <summary>
    /// Whole-pixel sample positions, one row per sample: column 0 holds x and column 1 holds y.
    /// </summary>
    private int[,] pos_calc;
    private int[] resolution;
    private int datacount;
    private int heatmap_flag;
    private int i;
    private IEnumerator EyeLog()
    {
        Debug.Log("EyeLog");

        //保存先のフォルダ作成
        string path = app_path;
        if (!Directory.Exists(path))
        {//　指定したpathのフォルダがなかったら
         //　指定したpathのフォルダを作る
            Directory.CreateDirectory(path);
        }

        Encoding utf8Enc = Encoding.GetEncoding("UTF-8");

        // The true argument opens the file for appending, so a second HeatMapCrateing call in the
        // same round adds another header and the full sample block to the same CSV.
        StreamWriter sw = new StreamWriter(app_path + @"\" + playDate + ".csv", true, utf8Enc);

        // The layout is a #Date line and the stem, a line holding only "#", two empty lines, the
        // screen header and its row, then the #GameTime,Gaze_X,Gaze_Y header before the sample
        // rows.
        sw.WriteLine("#Date");
        sw.WriteLine(playDate);
        sw.Write("#");
        sw.Write("\n");
        sw.Write("\n");
        sw.WriteLine("#Screen_X,Screen_Y,GazeDataCount");
        // The header count is the full list length, the same as the countend rows the loop below
        // writes, since recording has stopped.
        sw.WriteLine(resolution[0].ToString() + "," + resolution[1].ToString() + "," + datacount.ToString());
        sw.WriteLine("#GameTime,Gaze_X,Gaze_Y");

        for (int z = 0; z < countend; z++)
        {
            // "f3" writes three decimals, e.g. 1.24 becomes 1.240; the gaze values use the default
            // float formatting.
            sw.Write(GameTime[z].ToString("f3"));
            sw.Write(",");
            sw.Write(Eyepos_x[z]);
            sw.Write(",");
            sw.Write(Eyepos_y[z]);
            sw.WriteLine("");
        }

        sw.Flush();
        sw.Close();

        yield return null;
    }

    //一つのパスにある画像を消えずにUnityTexture2Dに引き抜く為にByteに変換する関数
    public static Texture2D ReadPng(string path)
    {
        byte[] readBinary = ReadPngFile(path);

        // In a PNG file, bytes 16 to 23 hold the big-endian width and height from its IHDR chunk;
        // for example bytes 00 00 05 00 give 5 * 256 = 1280. A file shorter than 24 bytes makes
        // the indexing throw.
        int pos = 16; // 16バイトから開始

        int width = 0;
        for (int i = 0; i < 4; i++)
            width = width * 256 + readBinary[pos++];

        int height = 0;
        for (int i = 0; i < 4; i++)
            height = height * 256 + readBinary[pos++];

        // The texture is made at the header's size, and LoadImage then fills it from the whole PNG
        // byte array.
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(readBinary);
        return texture;
    }

    private static byte[] ReadPngFile(string path)
     {
        // The whole file is read into memory at once, and closing the reader also closes its
        // FileStream.
        BinaryReader bin = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read));
        byte[] values = bin.ReadBytes((int)bin.BaseStream.Length);

        bin.Close();
        return values;
     }
}
