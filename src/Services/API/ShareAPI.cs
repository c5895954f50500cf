/*
 * Shares a texture on Android by encoding it as PNG, converting that to Base64 text and passing
 * it, with the title and message, to a Java class's static shareImage method.
 */
using UnityEngine;
using System;

namespace Services.API
{
    public class ShareAPI
    {

        public static void ShareImage(string title, string message, Texture2D texture)
        {

            byte[] bytes = texture.EncodeToPNG();
            string encodedText = Convert.ToBase64String(bytes);

            AndroidJavaClass jc = new AndroidJavaClass("ralvetro.com.nativeshare.NativeShare");
            using (jc)
            {
                jc.CallStatic("shareImage", title, message, encodedText);
            }
        }

    }

}
