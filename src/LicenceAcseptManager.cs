/*
 * Asks the user to accept terms of use and remembers the answer in a text file under
 * StreamingAssets. Awake wires the two buttons, then shows the prompt unless the file's first line
 * is "OK". Accepting writes "OK" with a timestamp, user, machine and hardware details and hides
 * the prompt. Declining writes "No" and quits.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LicenceAcseptManager : MonoBehaviour
{
    /// <summary>使用条件に動意するかのFlag</summary>
    const string LicenceAcceptName = "LicenceAccept";
    /// <summary>
    /// Joined with a backslash, and the same path is used for both writing and reading.
    /// </summary>
    static string LicencePath = Application.streamingAssetsPath + @"\" + LicenceAcceptName + ".txt";
    [SerializeField]
    Canvas LicenceCanvas;
    [SerializeField]
    Button Y_Btn = null, N_Btn = null;
    [SerializeField]
    AudioSource selectSE;

    /// <summary>
    /// Running in Awake sets the canvas state before any Start method of the scene runs.
    /// </summary>
    private void Awake()
    {
        //使用条件に同意の場合
        Y_Btn.onClick.AddListener(() =>
        {
            //LicenceAccept.txtの初期化処理
            StreamWriter s = new(LicencePath, false);
            // The writer was opened without append, so the file is replaced and its first line
            // becomes the marker the startup check compares.
            s.WriteLine("OK");
            // Month/day/year with a 24-hour clock.
            s.WriteLine("Date:" + System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
            s.WriteLine("UserName:" + System.Environment.UserName);
            s.WriteLine("Host:" + System.Environment.MachineName);
            s.WriteLine("OS:" + SystemInfo.operatingSystem.ToString());
            s.WriteLine("CPU:" + SystemInfo.processorType.ToString());
            s.WriteLine("GPU:" + SystemInfo.graphicsDeviceName.ToString());
            s.WriteLine("GPU_API:" + SystemInfo.graphicsDeviceType.ToString());
            s.WriteLine("Memory:" + SystemInfo.systemMemorySize.ToString() + "MB");
            s.Close();
            LicenceCanvas.enabled = false;
            selectSE.Play();
        });
        //使用条件に非同意の場合
        N_Btn.onClick.AddListener(() =>
        {
            //LicenceAccept.txtの初期化処理
            StreamWriter s = new(LicencePath, false);
            // Since the first line is then not "OK", the prompt shows again on the next launch.
            s.WriteLine("No");
            s.Close();
            Application.Quit();
            selectSE.Play();
        });
        //txtの存在を確認
        if (!File.Exists(LicencePath))
        {
            //txtが存在しない場合はcanvasを起動
            LicenceCanvas.enabled = true;
        }
        else
        {
            //条件同意状態
            using (StreamReader reader = new StreamReader(LicencePath))
            {
                // Only the first line is compared; an empty file gives null, so the prompt shows.
                if (reader.ReadLine() != "OK")
                {
                    //条件非同意状態の場合はcanvasを起動
                    LicenceCanvas.enabled = true;
                }
                else
                {
                    //条件同意状態の場合はcanvasを立ち下げ
                    LicenceCanvas.enabled = false;
                }
            }
        }
    }
}
