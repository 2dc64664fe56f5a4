/*
 * Records the mouse position as gaze data at every physics step. On request it stops recording,
 * writes the samples to a timestamped CSV, passes them to Calc_Class and shows two PNG images on
 * full-screen canvases. The GameTime, Eyepos_x and Eyepos_y lists grow together and share one
 * index per sample. HeatMapCrateing starts a single coroutine that runs logging, calculation and
 * display in that order. The display step loads files named with the same playDate stamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using HeatMap_Calc;
using UnityEngine;
using UnityEngine.UI;

public class GazeView_Local:MonoBehaviour
{
        public static bool Reset_Data = false;
        const string app_path = @".\YOUR_RECORD";
        public static List<float> Eyepos_x;
        public static List<float> Eyepos_y; 
        float timer;
        string filename;
        string fileDate;
        private int time;
        private int count;
        private int countend;
        
        private List<float> GameTime = new List<float>();
        
        [SerializeField]
        private GameObject hm_canvas;
        [SerializeField]
        private GameObject line_canvas;
        private int countstop;
        private string playDate;
        private string playTime;
        private int see;
        private bool debugBool = false;
        private int heatmap_flag = 0;
        public bool createPrimitive;
        string panelNum;
        public static int stagenum = 0;
        public Camera camera;
        Vector3[] positionArray;
        int[,] pos_calc;
        int[] resolution;
        private int datacount;
        private int i;
        public static List<string> PlayData = new List<string>();
        private void Awake()
        {


            Reset_Data = false;
            camera = GameObject.Find("Main Camera").GetComponent<Camera>();
            // Both overlay canvases are sized to the current screen so the loaded images cover it.
            hm_canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            line_canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        }
        public void Start()
        {
            debugBool = false;
            // This timestamp becomes the base name of the CSV and of both PNG files for this
            // session.
            playDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            playTime = DateTime.Now.ToString("");
            heatmap_flag = 0;
            count = 0;
            timer = 0;
            countstop = 0;// heatmapをInactiveにしているから一時停止的に作用するでー
            // New lists are created on each Start, replacing static lists left by an earlier
            // instance.
            Eyepos_x = new List<float>();
            Eyepos_y = new List<float>();

            // Both overlays stay hidden until DelayMethod shows them.
            if (hm_canvas.activeSelf)
            {
                hm_canvas.SetActive(false);
                line_canvas.SetActive(false);
            }
        }
        public void HeatMapCrateing()
        {
            StartCoroutine(CreateHeatMap());
        }
        void FixedUpdate()
        {
            // countstop acts as a latch: at 0 samples are recorded, and once CreateHeatMap sets it
            // to 1 recording stops for the rest of this instance.
            if (countstop == 0)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so timer is the sum
                // of fixed steps since recording began.
                timer += Time.deltaTime;
                GameTime.Add(timer); //game time
                Eyepos_x.Add(Input.mousePosition.x);//マウスを動かしたらLog消えるから
                Eyepos_y.Add(Input.mousePosition.y);
                count++;
            }
        }
        private IEnumerator CreateHeatMap()
        {
            //測定情報からヒートマップの画素ごとの邂逅した全時間の算出
            
            countend = count;
            // Recording stops before the lists are read, so their counts stay fixed while they are
            // copied and written.
            countstop = 1;
            yield return null;

            //HeatmapLog書き込み
            datacount = Eyepos_x.Count;
            // Each row holds one sample's x and y truncated to whole pixels, e.g. (512.7, 300.2)
            // becomes (512, 300).
            pos_calc = new int[Eyepos_x.Count, 2];
            resolution = new int[2];
            resolution[0] = Screen.width;
            resolution[1] = Screen.height;
            // Waits until the log is written before the array is filled and the calculation
            // starts.
            yield return StartCoroutine(EyeLog());
            
            for (i = 0; i < Eyepos_x.Count; i++)
            {
                pos_calc[i, 0] = (int) Eyepos_x[i];
                pos_calc[i, 1] = (int) Eyepos_y[i];
            }
            yield return StartCoroutine(HeatMap_Calc_Method());
            yield return StartCoroutine(DelayMethod());
        }


        private IEnumerator EyeLog()
        {
            
            //log保存パス
            string path = app_path;
            // Creates the record folder, relative to the working directory, the first time it is
            // needed.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            //フォーマット設定
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
            // The file opens in append mode with UTF-8, so a second write with the same playDate
            // adds to the same file.
            StreamWriter sw = new StreamWriter(path + "/" + playDate + ".csv", true, enc);

                
            //ファイル情報
            sw.WriteLine("#Date");
            sw.WriteLine(playDate);
            sw.Write("#");
            sw.Write("\n");
            sw.Write("\n");


            //ディスプレイの画面サイズ
            sw.WriteLine("#Screen_X,Screen_Y,GazeDataCount");
            // One line holding screen width, height and sample count, e.g. "1920,1080,1500".
            sw.WriteLine(resolution[0].ToString() + "," + resolution[1].ToString() + "," + datacount.ToString());

            // Timeとゲームの経過時間画使用
            sw.WriteLine("#GameTime,Gaze_X,Gaze_Y");


            // Writes countend rows, one per sample, as the header count states; with zero samples
            // the loop does not run.
            for (int ii = 0; ii < countend; ii++)
            {
                // Game time is written with three decimals, e.g. 12.5 becomes "12.500".
                sw.Write(GameTime[ii].ToString("f3"));
                sw.Write(",");
                sw.Write(Eyepos_x[ii]);
                sw.Write(",");
                sw.Write(Eyepos_y[ii]);
                sw.WriteLine("");
                
            }
            sw.Flush();
            sw.Close();
            yield return null;
        }
        private IEnumerator HeatMap_Calc_Method()
        {
            Calc_Class calc_Class = new Calc_Class();
            // Calc runs three times on the same samples, with 30 and playDate, and each call sets
            // exactly one of the three flags.
            calc_Class.Calc(pos_calc, resolution, datacount, 30, true, false, false, playDate, "");
            calc_Class.Calc(pos_calc, resolution, datacount, 30, false, true, false, playDate, "");
            calc_Class.Calc(pos_calc, resolution, datacount, 30, false, false, true, playDate, "");
            heatmap_flag = 1;

            yield return null;
        }


        /// <summary>
        /// Expects &lt;playDate&gt;_HM.png and &lt;playDate&gt;_Line.png in the record folder;
        /// ReadPngFile opens them with FileMode.Open, which throws if a file is missing.
        /// </summary>
        private IEnumerator DelayMethod()
        {
            //ヒートマップの結果の色データをパネルに反映
            Texture2D textureHM = ReadPng(@".\YOUR_RECORD\" + playDate + "_HM.png");
            Texture2D textureLine = ReadPng(@".\YOUR_RECORD\" + playDate + "_Line.png");
            // Each sprite covers the whole texture, with its pivot at the bottom-left corner.
            Sprite hm_sprite = Sprite.Create(textureHM, new Rect(0, 0, textureHM.width, textureHM.height), Vector2.zero);
            Sprite line_sprite = Sprite.Create(textureLine, new Rect(0, 0, textureLine.width, textureLine.height), Vector2.zero);
            hm_canvas.SetActive(true);
            line_canvas.SetActive(true);
            hm_canvas.GetComponent<Image>().sprite = hm_sprite;
            line_canvas.GetComponent<Image>().sprite = line_sprite;

            yield return null;
        }


    

    //ピクセルデータの読み込み

        public static Texture2D ReadPng(string path)
        {
            byte[] readBinary = ReadPngFile(path);

            // Width and height are read as big-endian 32-bit integers from bytes 16 to 23, where
            // the PNG header chunk stores them after the 8-byte signature, the chunk length and
            // the chunk type; for example, bytes 00 00 07 80 give 1920.
            int pos = 16;
            int width = 0;
            for (int i = 0; i < 4; i++)
                width = width * 256 + readBinary[pos++];
            int height = 0;
            for (int i = 0; i < 4; i++)
                height = height * 256 + readBinary[pos++];
            Texture2D texture = new Texture2D(width, height);
            // LoadImage decodes the PNG bytes into the texture.
            texture.LoadImage(readBinary);
            return (texture);
        }

        private static byte[] ReadPngFile(string path)
        {
            BinaryReader binary = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read));
            // Reads the whole file at once; Close also closes the underlying FileStream.
            byte[] readBinary = binary.ReadBytes((int) binary.BaseStream.Length);
            binary.Close();
            return (readBinary);
        }
}
