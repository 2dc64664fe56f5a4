/*
 * Syncs a Rigidbody over Photon. When writing it sends position, rotation and velocity. When
 * reading it applies them and moves the body forward by the time the update spent in transit.
 */
using UnityEngine;

public class Lag : MonoBehaviour {

	private Rigidbody rigidbody;

	void Start()
	{
		// 受け取ったデータを更新するために、コンポーネントを記憶しておく
		rigidbody = GetComponent<Rigidbody>();
	}

    // Update is called once per frame
    void Update()
    {
        
    }

	#region IPunObservable implementation

	// 同期するデータを、読み込み、書き出しする処理
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) // stream.isWritingならデータの送信
		{
			// The values are read back in the order they are sent, so the two blocks must stay in
			// step.
			stream.SendNext(rigidbody.position);
			stream.SendNext(rigidbody.rotation);
			stream.SendNext(rigidbody.velocity);
		}
		else // stream.isReadingならデータの受信
		{
			rigidbody.position = (Vector3)stream.ReceiveNext();
			rigidbody.rotation = (Quaternion)stream.ReceiveNext();
			rigidbody.velocity = (Vector3)stream.ReceiveNext();


			// Seconds between the shared network clock now and the send time; velocity (2, 0, 0)
			// with a lag of 0.1 moves the body 0.2 along x.
			float lag = Mathf.Abs((float)(PhotonNetwork.time - info.timestamp));

			rigidbody.position += rigidbody.velocity * lag;

		}
	}

	#endregion
}
