// Stand-in for Microsoft.Ink (Tablet PC SDK): loads ink saved as ISF; with no handwriting recognizer installed, recognition reports ProcessFailed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Ink;

namespace Microsoft.Ink
{
    public class Ink
    {
        /// <summary>
        /// The strokes of the last Load.
        /// </summary>
        public StrokeCollection Strokes { get; private set; } = new StrokeCollection();

        /// <summary>
        /// Loads ink serialized in Ink Serialized Format (as System.Windows.Ink.StrokeCollection.Save writes it).
        /// </summary>
        public void Load(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                Strokes = new StrokeCollection(ms);
            }
        }
    }

    [Flags]
    public enum RecognitionStatus
    {
        NoError = 0,
        Interrupted = 1,
        ProcessFailed = 2,
        InkAddedFailed = 4
    }

    public class RecognitionAlternate
    {
        private readonly string _Text;

        public RecognitionAlternate(string text)
        {
            _Text = text;
        }

        public override string ToString()
        {
            return _Text;
        }
    }

    public class RecognitionAlternates
    {
        private readonly List<RecognitionAlternate> _Alternates;

        public RecognitionAlternates(List<RecognitionAlternate> alternates)
        {
            _Alternates = alternates;
        }

        public int Count
        {
            get { return _Alternates.Count; }
        }

        public RecognitionAlternate this[int index]
        {
            get { return _Alternates[index]; }
        }
    }

    public class RecognitionResult
    {
        private readonly RecognitionAlternates _Alternates;

        public RecognitionResult(RecognitionAlternates alternates)
        {
            _Alternates = alternates;
        }

        public RecognitionAlternates GetAlternatesFromSelection()
        {
            return _Alternates;
        }
    }

    public class RecognizerContext : IDisposable
    {
        public StrokeCollection Strokes { get; set; }

        /// <summary>
        /// Recognition needs one of Windows' handwriting recognizers, and none is installed here: every call returns
        /// no result with ProcessFailed (InkAddedFailed when there are no strokes to recognize).
        /// </summary>
        public RecognitionResult Recognize(out RecognitionStatus recognitionStatus)
        {
            recognitionStatus = Strokes == null || Strokes.Count == 0 ? RecognitionStatus.InkAddedFailed : RecognitionStatus.ProcessFailed;
            return null;
        }

        public void Dispose()
        {
        }
    }
}
