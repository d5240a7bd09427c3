/*
 * Keeps a text file for each publish ID under temp\speech in the application base directory, and
 * can read the file whole or append to it. The constructor makes sure the folder and the file
 * exist. WriteToFile opens one appending writer on its first call, reuses it and flushes after
 * each write, and Dispose closes that writer. Failures are logged rather than thrown, so a caller
 * sees an empty string or a write that does nothing.
 */
using System;
using System.IO;
using SpeechTranscriber.Log;

namespace SpeechTranscriber.Common.Utils
{
    public class SpeechHistoryHelper : IDisposable
    {
        private string _publishId;

        private string _currentPath;

        private StreamWriter _streamWriter;

        public SpeechHistoryHelper(string publishId)
        {
            _publishId = publishId;
            // The publish ID is used as the file name exactly as given.
            string rootPath = AppDomain.CurrentDomain.BaseDirectory + @"temp\speech\";
            _currentPath = rootPath + _publishId;
            try
            {
                if (!Directory.Exists(rootPath))
                {
                    Directory.CreateDirectory(rootPath);
                }
                if (!File.Exists(_currentPath))
                {
                    // Disposing the new stream at once frees the handle, so the reader and the
                    // appending writer can open the file later.
                    File.Create(_currentPath).Dispose();
                }
            }
            catch (Exception ex)
            {
                SpeechTranscriberLog.Instance.Error("SpeechHistoryHelper excption:" + ex.Message);
            }
        }

        //通过发布ID获取历史记录
        public string GetSpeechHistory()
        {
            // A null or empty ID returns an empty string, the same value that an empty file or a
            // failed read gives.
            if (string.IsNullOrEmpty(_publishId))
            {
                SpeechTranscriberLog.Instance.Error("SpeechHistoryHelper::GetSpeechHistory failed: publishId is null");
                return "";
            }

            string result = "";
            try
            {
                using (StreamReader reader = File.OpenText(_currentPath))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                SpeechTranscriberLog.Instance.Error("SpeechHistoryHelper::GetSpeechHistory excption:" + ex.Message);
            }
            return result;  
        }

        public void WriteToFile(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(_publishId))
                {
                    SpeechTranscriberLog.Instance.Error("SpeechHistoryHelper::WriteToFile failed: publishId is null");
                    return;
                }

                if (_streamWriter == null)
                {
                    // The writer is created only once, with append set to true, so earlier history
                    // is kept and the file stays open until Dispose.
                    _streamWriter = new StreamWriter(_currentPath,true);
                }
                _streamWriter.Write(text);
                // Flushing after every write puts the text on disk at once instead of leaving it
                // in the writer's buffer.
                _streamWriter.Flush();
            }
            catch(Exception ex)
            {
                SpeechTranscriberLog.Instance.Error("SpeechHistoryHelper::WriteToFile excption:" + ex.Message);
            }
        }

        public void Dispose()
        {
            SpeechTranscriberLog.Instance.Error("SpeechHistoryHelper::Dispose");
            if (_streamWriter != null)
            {
                _streamWriter.Close();
                _streamWriter.Dispose();
            }
        }
    }
}
