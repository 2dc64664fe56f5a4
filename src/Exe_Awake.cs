/*
 * Keeps one persistent object that launches an external helper process from the folder above the
 * data folder, talks to it through redirected standard input and output, and switches it between
 * "mouse_on" and "mouse_off" from tagged UI buttons or the X key. Awake stores the game window
 * handle and starts the process once. Output lines arrive on a background reader and can bring
 * that window back to the front. After each active-scene change the tagged buttons are collected
 * again and tinted by the shared X_Push state. On quit the helper is asked to exit, then disposed.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Exe_Awake : MonoBehaviour
{
    /// <summary>
    /// Holds the kept instance; together with process_flag it lets only the first Awake start the
    /// helper, and later copies destroy themselves.
    /// </summary>
    private static GameObject exe_Awake;
    private static bool process_flag = false; 
    private ProcessStartInfo samp;
    private GameObject awaker;
    /// <summary>
    /// Static, so the toggle survives scene loads and every instance reads the same value; true
    /// means the helper was last sent "mouse_on".
    /// </summary>
    public static bool X_Push = false;
    /// <summary>
    /// Trimmed output lines from the helper that OutputHandler matches.
    /// </summary>
    const string MOUSE_ON = "0";
    const string MOUSE_OFF = "1";
    private string s;


    //window操作まわり
    protected delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);// デリゲート宣言

    [DllImport("user32.dll")]
    private static extern bool EnumThreadWindows(int dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

    [DllImport("Kernel32.dll")]
    private static extern int GetCurrentThreadId();

    [DllImport("user32.dll")]//Unity (2018,4以上)
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

    [DllImport("user32.dll")]
    public static extern bool SetWindowText(IntPtr hwnd, string lpString);
    
    /// <summary>
    /// Shared by all instances; null until Process_Start creates it, and null again after
    /// OnApplicationQuit disposes it.
    /// </summary>
    static Process cmdprocess { get; set; } = null;

    private GameObject cautionCanvas;
    public Texture2D CursorImage;
    private Vector2 hotspot;

        /// <summary>
        /// Registered once in Awake; the previous scene can arrive with no name, so a placeholder
        /// is logged before the new scene's tagged buttons are collected.
        /// </summary>
        private void ChangedActiveScene(Scene current, Scene next)
    {
       string currentName = current.name;
       if (currentName == null)
       {
           currentName = "Replaced";
       }
       UnityEngine.Debug.Log("Scenes: " + currentName + ", " + next.name);
        SearchEyeMoTButtonImage();
    }

    private static GameObject exe_awake;


    List<Image> eye_image = new List<Image>();
    List<Button> eye_button = new List<Button>();
    private void SearchEyeMoTButtonImage()
    {
        // Both lists are rebuilt from scratch because the previous scene's buttons are gone; each
        // tagged object is expected to carry both an Image and a Button.
        GameObject [] os = GameObject.FindGameObjectsWithTag("exe_awake");
        eye_image = new List<Image>();
        eye_button = new List<Button>();
        foreach(GameObject o in os)
        {
            eye_image.Add(o.GetComponent<Image>());
            eye_button.Add(o.GetComponent<Button>());
        }
        foreach (Button _o in eye_button)
        {
            // The listener checks enabled again at click time, so an invoked but disabled button
            // does not toggle the helper.
            _o.onClick.AddListener(() => {
                if (_o.enabled)
                {
                    ClickedGazeBtn();
                }
            });

        }
        foreach (Image o in eye_image)
        {
            // Matches the new scene's images to the carried-over state: white when on, dark gray
            // (0.3) when off.
            if (X_Push)
            {
                o.color = new Color(1, 1, 1, 1);
            }
            else
            {
                o.color = new Color(0.3f, 0.3f, 0.3f, 1);
            }
        }
    }

    private void Awake()
    {
        // The handle is taken first so later foreground requests have a window to target.
        GetUnityWindowHandle();
        // The cursor hotspot sits at (64, 64) in the texture; software mode makes Unity draw the
        // cursor itself.
        Cursor.SetCursor(CursorImage, new Vector2(64, 64), CursorMode.ForceSoftware);

        // Either an instance already kept or a process already launched makes this copy destroy
        // itself.
        if (exe_Awake == null)
        {
            if (process_flag == false)
            {
                Process_Start();
                process_flag = true;
                exe_Awake = this.gameObject;
                DontDestroyOnLoad(this.gameObject);
                SceneManager.activeSceneChanged += ChangedActiveScene;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }else
        {
            Destroy(this.gameObject);
        }
    }
    private void Process_Start()
    {
        DontDestroyOnLoad(gameObject);//オブジェクトをシーンが変わったときに消さないようにするための操作

        // The helper is started only once per run; later calls only resend "mouse_off".
        if (cmdprocess == null)
        {
            cmdprocess = new Process();
            // Resolved relative to the data folder's parent, so the helper must sit in that folder
            // beside the build.
            cmdprocess.StartInfo.FileName = Application.dataPath + "\\..\\EyeMoTMouse\\EyeMoTMouse.exe";
            cmdprocess.StartInfo.Arguments = "30";
            cmdprocess.EnableRaisingEvents = true;
            cmdprocess.Exited += new EventHandler(cmdprocess_Exited);
            // UseShellExecute must be false for standard input and output to be redirected.
            cmdprocess.StartInfo.UseShellExecute = false;
            cmdprocess.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            cmdprocess.StartInfo.RedirectStandardOutput = true;
            cmdprocess.StartInfo.RedirectStandardInput = true;
            cmdprocess.OutputDataReceived += new DataReceivedEventHandler(OutputHandler);
            cmdprocess.Start();
            // Starts asynchronous line reads; each line raises OutputHandler on a thread other
            // than Unity's main thread.
            cmdprocess.BeginOutputReadLine();
        }
        // Each start leaves the helper off and X_Push false, so the tint and the helper agree.
        cmdprocess.StandardInput.WriteLine("mouse_off"); 
        X_Push = false;
    }

    void Update()
    {
        // Invokes each enabled tagged button, which reaches ClickedGazeBtn through the listener
        // added in SearchEyeMoTButtonImage.
        if (Input.GetKeyDown(KeyCode.X) )
        {
            foreach (Button o in eye_button)
            {
                if (o.enabled)
                {
                    o.onClick.Invoke();
                }
            }
            UnityEngine.Debug.Log("X_Push");
        }
    }

    //------ start non-blocking read
    private void OutputHandler(object sender, DataReceivedEventArgs args)
    {
        // Runs on the reader thread; a null Data marks the end of the stream, and empty lines are
        // skipped.
        if (!String.IsNullOrEmpty(args.Data))
        {
            UnityEngine.Debug.Log("args.Data: " + args.Data);
            s = args.Data.Trim();
            // Unmatched lines are only logged. "1" and "StartUp" both bring the game window to the
            // front, and "StartUp" also repeats "mouse_off" so the helper begins disabled.
            switch (s)
            {
                case MOUSE_ON:
                    {
                        UnityEngine.Debug.Log("Yes!");
                        break;
                    }
                case MOUSE_OFF:
                    {
                        UnityEngine.Debug.Log("No!");
                        SetUnityWindowHandle();
                        break;
                    }
                case "StartUp":
                    {
                        cmdprocess.StandardInput.WriteLine("mouse_off");
                        SetUnityWindowHandle();
                        break;
                    }
            }
        }
    }   
    private void cmdprocess_Exited(object sender, System.EventArgs e)
    {
    }
    private void OnApplicationQuit()
    {
        if (cmdprocess != null)
        {       
            // Asks the process to exit, waits up to 1.5 seconds, then kills it if it is still running.
            cmdprocess.StandardInput.WriteLine("exit");
            if (!cmdprocess.WaitForExit(1500))
                cmdprocess.Kill();
            // Clearing the shared reference means a later Process_Start would build a new process.
            cmdprocess.Dispose();
            cmdprocess = null;
        }
    }

    /// <summary>
    /// Toggles the helper: when off, enabled images turn white, "mouse_on" is sent and X_Push
    /// becomes true; when on, the reverse with gray. Disabled images keep their old tint. The
    /// process must already be running.
    /// </summary>
    public void ClickedGazeBtn()
    {
        // x_pushがfalseのとき、trueかつ眼球運動有効化処理
        if (!X_Push)
        {
            foreach(Image o in eye_image)
            {
                if (o.enabled)
                {
                    o.color = new Color(1, 1, 1, 1);
                }
            }
            cmdprocess.StandardInput.WriteLine("mouse_on");
            X_Push = true;
        }
        // x_pushがtrueのとき、falseかつ眼球運動無効化
        else if (X_Push)
        {
            foreach (Image o in eye_image)
            {
                if (o.enabled)
                {
                    o.color = new Color(0.3f,0.3f,0.3f,1);
                }
            }
            cmdprocess.StandardInput.WriteLine("mouse_off");
            X_Push = false;
        }

    }
    #region ウィンドウハンドル操作
    /// <summary>
    /// ウィンドウハンドルの取得
    /// </summary>
    private static IntPtr GetWindowHandle()
    {
        IntPtr returnHwnd = IntPtr.Zero;

        // The callback returns true so enumeration continues, but only the first window reported
        // for the calling thread is kept; with none, IntPtr.Zero is returned.
        EnumThreadWindows(GetCurrentThreadId(),
            (hWnd, lParam) =>
            {
                if (returnHwnd == IntPtr.Zero)
                {
                    returnHwnd = hWnd;
                }

                return true;
            }, IntPtr.Zero);

        return returnHwnd;
    }

    /// <summary>
    /// ウィンドウハンドルの取得
    /// </summary>
    private void GetUnityWindowHandle()
    {
        unityWindowHandle = GetWindowHandle();
    }

    /// <summary>
    /// Overwritten by every Awake, including copies that then destroy themselves.
    /// </summary>
    static IntPtr unityWindowHandle;
    /// <summary>
    /// 保存したウィンドウハンドルのウィンドウを前面に出す
    /// </summary>
    private void SetUnityWindowHandle()
    {
        // Called from the output reader thread as well as the main thread.
        SetForegroundWindow(unityWindowHandle);
    }
    #endregion
}
