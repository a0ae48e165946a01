/*
 * Re-encodes a picture stream into a temporary JPEG in isolated storage, at a quality taken from
 * the app's image-quality setting, and builds a user-agent string from the device name.
 * ReduceQuality decodes the stream into a WriteableBitmap. It then either copies the raw bytes,
 * when quality is 100 or the bitmap has no size, or saves a JPEG and lowers the quality while the
 * file stays at 5 MB or more. Before returning it rewinds the caller's stream to position 0 so the
 * caller can read it again. It returns true with newPath set to the temp file, or false with
 * newPath empty.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Info;
using JalvabexBase;
using SinaBase;


namespace TalbeVo
{
    public class TalnenexTool : BaseTool 
    {
        public static Boolean ReduceQuality(System.IO.Stream _stream,
                                         string Path, out string newPath)
        {
            string filename = "";
            //根据设置,压缩图片
            int desPicQuality = 80;

            NetDefine.ImageQuality image_quality = DataMgr.getInstance().imageQuality;
            // HIGH maps to 100, MID to 60 and any other value to 30, so the starting value of 80
            // is always replaced.
            switch (image_quality)
            {
                case NetDefine.ImageQuality.HIGH:
                    desPicQuality = 100;
                    break;
                case NetDefine.ImageQuality.MID:
                    desPicQuality = 60;
                    break;
                default:
                    desPicQuality = 30;
                    break;
            }
            IsolatedStorageFileStream newFileStream = null;
            try
            {
                Logger.Info(string.Format("Quarty:{0}", desPicQuality)); 
                _stream.Position = 0;

                // The bitmap starts at zero size, and SetSource gives it the pixel size of the
                // decoded stream.
                WriteableBitmap sourcePic = new WriteableBitmap(0, 0);
                sourcePic.SetSource(_stream);

                string picName = System.IO.Path.GetFileName(Path);
                
                // The temp name is built only from the source file's name, so two sources with the
                // same file name write to the same temp file.
                filename = DataMgr.getInstance().GetAppTemDir() + "tempPost_" + picName;
                Logger.Info(string.Format("sourcePic={0}, desPic={1}", Path, filename));


                using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Deleting the old file first means CreateFile starts from an empty file.
                    if (file.FileExists(filename))
                        file.DeleteFile(filename);

                    newFileStream = file.CreateFile(filename);

                    int width = sourcePic.PixelWidth;
                    int height = sourcePic.PixelHeight;
                    Logger.Info(string.Format("Image width={0}, height={1}.", width, height));

                    // With no pixel size there is nothing to encode, and at quality 100 the source
                    // bytes are kept, so both cases copy the stream as it is.
                    if (width == 0 || height == 0 || desPicQuality == 100)
                    {
                        //直接从源文件拷贝

                        Logger.Warn("Move orgPic to our storage directly.");

                        bool continueWriting = true;
                        int window = 1024;
                        _stream.Position = 0;
                        while (continueWriting)
                        {
                            byte[] blocks = new byte[window];
                            int size = _stream.Read(blocks, 0, window);
                            newFileStream.Write(blocks, 0, size);
                            // An empty read marks the end of the stream; a short one may come
                            // before it.
                            if (size <= 0)
                                continueWriting = false;
                        }
                    }
                    else
                    {
                        //压缩一下

                        Logger.Info("Need to Reduce.");

                        sourcePic.SaveJpeg(newFileStream, width, height, 0, desPicQuality);
                        // From 60 the loop saves again at 50, 40, 30, 20 and 10, and from 30 at 20
                        // and 10. It stops once the file is under 5 MB, and the quality never goes
                        // below 10 because it must be above 10 before 10 is taken off.
                        while (newFileStream.Length >= 5 * 1024 * 1024 && desPicQuality > 10)
                        {
                            Logger.Info(string.Format("Auto Reduce,quarty:{0}", desPicQuality));
                            desPicQuality -= 10;

                            // The open stream is closed before its file is deleted and created
                            // again. Because newFileStream is reassigned here, the later Close
                            // calls and the catch block act on the latest stream.
                            newFileStream.Close();
                            file.DeleteFile(filename);

                            newFileStream = file.CreateFile(filename);
                            sourcePic.SaveJpeg(newFileStream, width, height, 0, desPicQuality);
                        }
                    }

                    // The copy branch is checked here too, so a quality-100 or zero-size copy of 5
                    // MB or more also ends with newPath empty and false.
                    if (newFileStream.Length >= 5 * 1024 * 1024)
                    {
                        //尽管已经压到最小质量了,图片还是大于5M
                        newPath = "";
                        _stream.Position = 0;
                        Logger.Warn("ReduceQuality failed,beacause image is too big.");
                        newFileStream.Close();
                        return false;
                    }

                    newFileStream.Close();

                }
            }
            catch (Exception exp)
            {     
                //失败了,记一个日志
                Logger.Fatal("ReduceQuality failed,exception:" + exp.Message);
                Logger.Fatal("InnerException:" + (exp.InnerException != null ? exp.InnerException.Message : ""));
                // newFileStream is still null if the failure happened before CreateFile.
                if (newFileStream != null) newFileStream.Close();
                newPath = "";
                _stream.Position = 0;
                return false;
            }

            Logger.Info("ReduceQuality Sucess.");


            //压缩成功,返回压缩后的图片信息
            newPath = filename;
            _stream.Position = 0;

            return true;
        } 

        //获取UserAgent
        public static string GetUserAgent()
        {
            string model = "NoName";
            object val = DeviceExtendedProperties.GetValue("DeviceName");
            if (val != null)
                model = val.ToString();

            // The device name, or "NoName" when the property returns null, goes into the last slot
            // of a fixed browser-style string.
            return string.Format("Mozilla/4.0 (compatible; MSIE 7.0; Windows Phone OS 7.0; Trident/3.1; IEMobile/7.0; Microsoft; {0})", model);
        }
    }
}
