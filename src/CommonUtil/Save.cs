/*
 * Persists game save data as files in a SaveData folder under Unity's persistent data path. Save
 * is a singleton whose public Load, Write and Destroy methods each bind one fixed file name to
 * shared private helpers. Binary files hold a version-name string header followed by the object's
 * own payload, which the object writes and reads through IBinarySaveAble. When a binary or XML
 * read fails, the object is reset with FirstGameInit and the file is rewritten, so a missing or
 * damaged file turns into a fresh default save. The separate File class stores plain text through
 * ISerializeAble and IDeserializeAble in the same folder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text;

namespace CommonUtil
{
    /// <summary>
    /// Each public method targets one fixed .bin file name. The bs object supplies the payload
    /// through WriteBinary and receives it through ReadBinary.
    /// </summary>
    public class Save : Singleton<Save>
    {
        public void LoadTimeDifference(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("TimeDifference.bin", bs);
        }

        public void WriteTimeDifference(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("TimeDifference.bin", bs);
        }

        public void DestroyTimeDifferenceDataFile()
        {
            i_DeleteFile("TimeDifference.bin");
        }

        /// <summary>
        /// BinaryWriter stores the version name with a length prefix, which is the format
        /// br.ReadString in i_FileReadHeader expects. The header must therefore stay the first
        /// field of every binary file.
        /// </summary>
        void i_FileWriteHeader(BinaryWriter bw)
        {
            bw.Write(NativePlugin.GetInstance().GetVersionName());
        }

        /// <summary>
        /// Passes the version stored in the file and the running app's version to FileHeader
        /// together, so ReadBinary receives both.
        /// </summary>
        CommonTypes.FileHeader i_FileReadHeader(BinaryReader br)
        {
            string _Version = string.Empty;
            string _AppVersion = NativePlugin.GetInstance().GetVersionName();

            _Version = br.ReadString();

            return new CommonTypes.FileHeader(_Version, _AppVersion);
        }

        /// <summary>
        /// Create overwrites any existing file, so the header and payload fully replace the old
        /// content. Any exception is only logged, and callers get no signal that the save failed.
        /// </summary>
        void i_WriteBinaryFile(string fname, CommonTypes.IBinarySaveAble obj)
        {
            FileInfo fi = i_FileOpen(fname);
            try
            {
                using (BinaryWriter bw = new BinaryWriter(fi.Create(), Encoding.UTF8))
                {
                    i_FileWriteHeader(bw);
                    obj.WriteBinary(bw);
                }
            }
            catch (Exception e)
            {
                Debug.Log("File access Error! this " + fname + "File\n" + e);
            }
        }

        /// <summary>
        /// Returns the header's isChangedAppVersion on success and false after a reset. Every
        /// public Load method in Save discards this value.
        /// </summary>
        bool i_ReadBinaryFile(string fname, CommonTypes.IBinarySaveAble obj)
        {
            FileInfo fi = i_FileOpen(fname);
            try
            {
                using (BinaryReader br = new BinaryReader(fi.OpenRead(), Encoding.UTF8))
                {
                    CommonTypes.FileHeader fh = i_FileReadHeader(br);
                    obj.ReadBinary(br, fh);
                    return fh.isChangedAppVersion;
                }
            }
            catch (Exception e)
            {
                Debug.Log("----------FileInvalid to " + fname + " ------------" + e);
                // Any failure lands here, including a missing file on first launch, a truncated
                // header or an exception inside ReadBinary. The object is reset to defaults and
                // saved at once, so the next load finds a valid file.
                obj.FirstGameInit();
                i_WriteBinaryFile(fname, obj);
                return false;
            }
        }

        /// <summary>
        /// FileInfo.Delete does not throw for a file that does not exist, and any other error is
        /// silently ignored.
        /// </summary>
        void i_DeleteFile(string fname)
        {
            FileInfo fi = i_FileOpen(fname);
            try
            {
                fi.Delete();
            }
            catch (Exception)
            {
            }
        }
            
        /// <summary>
        /// XML counterpart of i_WriteBinaryFile that serializes by the object's runtime type. It
        /// writes no version header and has no try, so I/O or serializer errors reach the caller.
        /// </summary>
        void i_WriteFile(string fname, CommonTypes.ISaveAble obj)
        {
            FileInfo fi = i_FileOpen(fname);
            using (StreamWriter out_stream = fi.CreateText())
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                serializer.Serialize(out_stream, obj);
            }
        }

        void i_ReadFile(string fname, ref CommonTypes.ISaveAble obj)
        {
            FileInfo fi = i_FileOpen(fname);
            try
            {
                using (StreamReader in_stream = new StreamReader(fi.OpenRead(), Encoding.UTF8))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // A null resolver stops the reader from loading external DTDs or entities
                    // named in the file.
                    settings.XmlResolver = null;
                    using (XmlReader xml_reader = XmlReader.Create(in_stream, settings))
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
                        // Through ref, the caller's variable receives the new instance. obj is
                        // replaced only after deserialization completes, so on failure the catch
                        // still works on the caller's original object.
                        obj = (CommonTypes.ISaveAble)serializer.Deserialize(xml_reader);
                    }
                }
            }
            catch (Exception)
            {
                // Resets and rewrites in the same way as the binary path; an exception thrown by
                // i_WriteFile here is not caught.
                obj.FirstGameInit();
                i_WriteFile(fname, obj);
            }
        }

        public void LoadGlobal(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("Global.bin", bs);
        }

        public void WriteGlobal(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("Global.bin", bs);
        }

        public void DestroyGlobalDataFile()
        {
            i_DeleteFile("Global.bin");
        }
        public void LoadDebugSave(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("Debug.bin", bs);
        }

        public void WriteDebugSave(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("Debug.bin", bs);
        }

        public void DestroyDebugSaveFile()
        {
            i_DeleteFile("Debug.bin");
        }
		public void LoadDebugSaveAlpha(CommonTypes.IBinarySaveAble bs)
		{
			i_ReadBinaryFile("DebugAlpha.bin", bs);
		}
		
		public void WriteDebugSaveAlpha(CommonTypes.IBinarySaveAble bs)
		{
			i_WriteBinaryFile("DebugAlpha.bin", bs);
		}
        public void LoadHighScore(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("HighScore.bin", bs);
        }

        public void WriteHighScore(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("HighScore.bin", bs);
        }

        public void DestroyHighScoreDataFile()
        {
            i_DeleteFile("HighScore.bin");
        }

        public void LoadCharageData(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("CharageData.bin", bs);
        }

        public void WriteCharageData(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("CharageData.bin", bs);
        }

        public void DestroyCharageDataFile()
        {
            i_DeleteFile("CharageData.bin");
        }

        public void LoadPetModel(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("PetModel.bin", bs);
        }

        public void WritePetModel(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("PetModel.bin", bs);
        }

        public void DestroyPetModelDataFile()
        {
            i_DeleteFile("PetModel.bin");
        }

        public void LoadUnityAdsTrackingRecordData(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("UnityAdsTrackingRecordData.bin", bs);
        }

        public void WriteUnityAdsTrackingRecordData(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("UnityAdsTrackingRecordData.bin", bs);
        }

        public void DestroyUnityAdsTrackingRecordData()
        {
            i_DeleteFile("UnityAdsTrackingRecordData.bin");
        }

        public void LoadHistoryData(CommonTypes.IBinarySaveAble bs)
        {
            i_ReadBinaryFile("HistoryData.bin", bs);
        }

        public void WriteHistoryData(CommonTypes.IBinarySaveAble bs)
        {
            i_WriteBinaryFile("HistoryData.bin", bs);
        }

        public void DestroyHistoryDataFile()
        {
            i_DeleteFile("HistoryData.bin");
        }

        /// <summary>
        /// Only builds a path and opens nothing. Creating SaveData here lets each caller assume the
        /// folder exists before Create, CreateText or OpenRead.
        /// </summary>
        static FileInfo i_FileOpen(string fname)
        {
            if (!System.IO.Directory.Exists(UnityEngine.Application.persistentDataPath + "/SaveData"))
            {
                System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/SaveData");
            }
            return new FileInfo(UnityEngine.Application.persistentDataPath + "/SaveData/" + fname);
        }
    }

    /// <summary>
    /// Plain-text storage independent of Save: the object converts itself to and from one string,
    /// and the file holds only that text, with no version header.
    /// </summary>
    public class File
    {
        public interface ISerializeAble
        {
            string Serialize();
        }

        public interface IDeserializeAble
        {
            void Deserialize(string source);
        }


        /// <summary>
        /// A missing or unreadable file reaches Deserialize as an empty string rather than an
        /// exception, so implementations must accept empty input.
        /// </summary>
        public static void ReadFile(string fname, IDeserializeAble loadObj)
        {
            loadObj.Deserialize(i_ReadFile(fname));
        }


        public static void WriteFile(string fname, ISerializeAble saveObj)
        {
            i_WriteFile(fname, saveObj.Serialize());
        }


        static FileInfo i_FileOpen(string fname)
        {
            if (!System.IO.Directory.Exists(UnityEngine.Application.persistentDataPath + "/SaveData"))
            {
                System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/SaveData");
            }
            return new FileInfo(UnityEngine.Application.persistentDataPath + "/SaveData/" + fname);
        }


        static void i_WriteFile(string fname, string source)
        {
            FileInfo fi = i_FileOpen(fname);
            using (StreamWriter out_stream = fi.CreateText())
            {
                // WriteLine appends a line terminator, so text read back by i_ReadFile ends with a
                // newline that the original string did not have.
                out_stream.WriteLine(source);
            }
        }


        static string i_ReadFile(string fname)
        {
            string text = string.Empty;
            FileInfo fi = i_FileOpen(fname);
            try
            {
                using (StreamReader in_stream = new StreamReader(fi.OpenRead(), Encoding.UTF8))
                {
                    text = in_stream.ReadToEnd();
                }
            }
            catch (Exception)
            {
                text = string.Empty;
            }

            return text;
        }
    }
}
