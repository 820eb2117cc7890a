using UnityEngine;
using System;
using System.IO;

public class Screenshot : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void Take()
	{
		// Tick count in the name gives each capture its own file name.
		string fileName = "Screenshot" + System.DateTime.Now.Ticks.ToString() + ".png";

		if(Application.platform == RuntimePlatform.Android)
		{
			int width = Screen.width;
			int height = Screen.height;

			// 캡쳐한 스크린 원하는 픽셀포맷으로 저장할 텍스쳐 생성
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			// 스크린 픽셀 읽어오기
			texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			// 픽셀 반영
			texture.Apply();
			
			// PNG로 변환
			byte[] bytes = texture.EncodeToPNG();
			
			// 메모리에서 해체
			Destroy(texture);

			// 안드로이드인경우,
			// 어플리케이션에서 지정해주는 단말기 경로에 인코딩된 파일을 저장한다.
			// 이 부분에서 저장 위치를 바꿔주면 된다.
			string path = Application.persistentDataPath + "/../../../../DCIM/Camera/";
			// The path climbs four levels up from persistentDataPath to reach DCIM/Camera.
			File.WriteAllBytes(path + fileName, bytes);

			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");  
			AndroidJavaObject unityAppContext = unityActivity.Call<AndroidJavaObject>("getApplicationContext");      
			// scan
			AndroidJavaClass mediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection");
			// Asking the media scanner to scan the new file lets the gallery list it without a
			// rescan.
			mediaScannerConnection.CallStatic("scanFile", new object[]{unityAppContext, new string[]{path + fileName}, null, null}); 
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On iOS, Unity writes the file itself, and the capture finishes later in the frame.
			Application.CaptureScreenshot(fileName);
		}
	}
	
}
