/*
 * An InkCanvas that turns handwriting into candidate strings. Each collected stroke increments a
 * counter and starts a task that waits 500 ms. If no newer stroke has arrived by then, the task
 * calls GetCandidate on the UI thread. GetCandidate saves the WPF strokes, loads them into a
 * Microsoft.Ink Ink object, runs the default recognizer and raises OnCandidateCreated with the
 * non-empty alternates. EndInit applies StrokeColor and FontSize to the default drawing attributes
 * and remembers the renderer. SwitchLanguage changes the input language and restores that renderer
 * and pen size.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading.Tasks;
using Microsoft.Ink;
using System.Windows.Input.StylusPlugIns;

namespace Framework
{
    public class HandWriteCanvas : InkCanvas
    {
        /// <summary>
        /// The default brush is white; EndInit and RefreshStrokeColor turn it into the ink color.
        /// </summary>
        public static readonly DependencyProperty StrokeColorProperty = DependencyProperty.Register("StrokeColor", typeof(Brush), typeof(HandWriteCanvas), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(HandWriteCanvas), new PropertyMetadata(12.00));

        public Brush StrokeColor
        {
            get
            {
                return (Brush)GetValue(StrokeColorProperty);
            }
            set
            {
                SetValue(StrokeColorProperty, value);
            }
        }

        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        private const string _chineseSignal = "zh-";

        private Task _identifyTask = null;
        private CancellationTokenSource _identifyCancelTokenSource = new CancellationTokenSource();

        private List<string> _condidateList;
        private int _handWriteCount = 0;
        private bool _isChinese = false;
        private DynamicRenderer _defaultDR = new DynamicRenderer();
        private double _defaultDRAWidth = 0;
        private double _defaultDRAHeight = 0;
        public event EventHandler<List<string>> OnCandidateCreated;

        public HandWriteCanvas()
        {
            _condidateList = new List<string>();
        }

        public override void EndInit()
        {
            base.EndInit();
            // The brush's string form is parsed back as a color, which works when it is a
            // SolidColorBrush, whose text is its color.
            this.DefaultDrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(this.StrokeColor.ToString());
            // Kept so that SwitchLanguage can put this renderer back after another one has been
            // assigned.
            _defaultDR = this.DynamicRenderer;
            _defaultDRAHeight = this.DefaultDrawingAttributes.Height;
            _defaultDRAWidth = this.DefaultDrawingAttributes.Width;
            // The pen's width and height both follow FontSize, which defaults to 12.
            this.DefaultDrawingAttributes.Width = this.FontSize;
            this.DefaultDrawingAttributes.Height = this.FontSize;
        }

        protected override void OnStrokeCollected(InkCanvasStrokeCollectedEventArgs e)
        {
            _handWriteCount++;
            if (_identifyTask != null)
            {
                // Signals the previous recognition, whose alternates loop checks this source and
                // stops before raising the event.
                _identifyCancelTokenSource.Cancel();
            }
            _identifyTask = new Task(() =>
            {
                // Snapshot of the stroke count. If strokes 3 and 4 arrive 200 ms apart, the task
                // for stroke 3 sees the count is 4 after its sleep and does nothing, so
                // recognition runs once per pause.
                int distanceTime = _handWriteCount;
                Thread.Sleep(500);
                if (distanceTime == _handWriteCount)
                {
                    // Strokes and the recognizer are used on the canvas's dispatcher thread, and
                    // the event is raised there.
                    this.Dispatcher.Invoke(() =>
                    {
                        GetCandidate();
                    });
                }
            });
            // The new source is created after cancelling the old one, so only older recognitions
            // see the cancel.
            _identifyCancelTokenSource = new CancellationTokenSource();
            _identifyTask.Start();
            
        }

        private void GetCandidate()
        {
            //将所有笔画存入内存流中
            MemoryStream ms = new MemoryStream();
            // Saving in ISF, which the Ink.Load call below can read.
            this.Strokes.Save(ms);

            //构造Ink对象将内存流转换为Ink对象
            Ink ink = new Ink();
            ink.Load(ms.ToArray());

            //构造识别上下文对象
            using (RecognizerContext context = new RecognizerContext())
            {
                context.Strokes = ink.Strokes;

                //识别
                try
                {
                    // Recognizes all loaded strokes together as one input.
                    RecognitionResult result = context.Recognize(out RecognitionStatus status);

                    //判断识别是否成功并做处理
                    if (status == RecognitionStatus.NoError)
                    {
                        // The same list instance is cleared and refilled each time and is passed
                        // to every handler, so handlers see later changes to it.
                        _condidateList.Clear();
                        // With no arguments, the alternates cover the whole recognized ink.
                        RecognitionAlternates alts = result.GetAlternatesFromSelection();
                        for (int j = 0; j < alts.Count; j++)
                        {
                            if (_identifyCancelTokenSource.IsCancellationRequested)
                                return;
                            if (alts[j].ToString() != string.Empty)
                                _condidateList.Add(alts[j].ToString());
                        }
                        this.OnCandidateCreated?.Invoke(this, _condidateList);
                    }
                }
                catch (Exception ex)
                {
                    // Any recognizer failure is only logged, under the "UI" category, and no
                    // candidates are raised.
                    IXVOTRA.DataCenter.ProgramLogHelper.Error(ex.Message, "UI");
                }
            }
        }

        public void SwitchLanguage(System.Globalization.CultureInfo cultureInfo)
        {
            System.Windows.Forms.InputLanguage.CurrentInputLanguage = System.Windows.Forms.InputLanguage.FromCulture(cultureInfo);
            // Restores the renderer and pen size captured in EndInit, undoing any custom renderer
            // set in the meantime.
            this.DynamicRenderer = _defaultDR;
            this.DefaultDrawingAttributes.Width = this.FontSize;
            this.DefaultDrawingAttributes.Height = this.FontSize;
        }

        public void RefreshStrokeColor()
        {
            // StrokeColor has no change callback, so callers must invoke this after changing it
            // for new ink to use the color.
            this.DefaultDrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(this.StrokeColor.ToString());
        }
    }
}
