/*
 * A modal numeric keypad dialog that edits a value as text and accepts it only if it parses and
 * falls inside a ValueRangeType range. The constructor stores the starting value, range and
 * decimal accuracy and may round the value. The Loaded handler then fills the display, title and
 * range text. Physical keys (EIBPreviewKeyDown) and on-screen buttons (KeyButtonClick) both feed
 * IdentifyKeyContent, which edits InputBox. InputBackground's visibility is shared state: while it
 * is visible, the whole text counts as selected and the next digit replaces it rather than
 * appending. Confirm stores the rounded value in CurrentValue, which callers read through
 * ReturnValue, and closes with DialogResult true; otherwise it shows the error prompt.
 */
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.DataCenter;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVOTRA.UI.Views
{
	/// <summary>
	/// HeadHeightKeyboard.xaml 的交互逻辑
	/// </summary>
	public partial class HeadHeightKeyboard : SettingWindow
	{
		#region const
		private const string _zero = "0";
		private const string _minus = "-";
		private const string _plus = "+";
		private const string _dot = ".";
		private const string _ESymbol = "E";
		private const string _EPlus = "E+";
		private const string _dotEPlus = ".E+";
		/// <summary>
		/// IdentifyKeyContent switches on this exact text, so any on-screen sign button must carry
		/// this string as its content.
		/// </summary>
		private const string _plusSpritMinus = "+/-";
		private const string _expSymbol = "EXP";
		#endregion

		#region DependencyProperty

		/// <summary>
		/// Shown in the XAML through the DataContext binding and toggled by clicking the
		/// head-height tip area.
		/// </summary>
		public static readonly DependencyProperty IsShowHeadHeightTipProperty =
								DependencyProperty.Register("IsShowHeadHeightTip", typeof(bool), typeof(HeadHeightKeyboard), new PropertyMetadata(false));

		public static readonly DependencyProperty IsLiquidControllerProperty =
								DependencyProperty.Register("IsLiquidController", typeof(bool), typeof(HeadHeightKeyboard), new PropertyMetadata(false));

		public static readonly DependencyProperty HeadHeightTypeProperty =
								DependencyProperty.Register("HeadHeightType", typeof(HeadHeightType), typeof(HeadHeightKeyboard), new PropertyMetadata(HeadHeightType.Control));

		public bool IsShowHeadHeightTip
		{
			get { return (bool)GetValue(IsShowHeadHeightTipProperty); }
			set { SetValue(IsShowHeadHeightTipProperty, value); }
		}

		public bool IsLiquidController
		{
			get { return (bool)GetValue(IsLiquidControllerProperty); }
			set { SetValue(IsLiquidControllerProperty, value); }
		}

		public HeadHeightType HeadHeightType
		{
			get { return (HeadHeightType)GetValue(HeadHeightTypeProperty); }
			set { SetValue(HeadHeightTypeProperty, value); }
		}
		#endregion

		#region numeric Keyboard external Property
		/// <summary>
		/// 返回当前的值
		/// </summary>
		public string ReturnValue => CurrentValue;
		/// <summary>
		/// Holds the starting text until a confirm succeeds, then the accepted value. It must not
		/// be null, because InputBoxInit calls ToString on it.
		/// </summary>
		private string CurrentValue { get; set; }
		/// <summary>
		/// 值范围类型
		/// </summary>
		public ValueRangeType KeyboardValueRange { get; set; }

		/// <summary>
		/// 保留有效小数位
		/// </summary>
		private int Accuracy { get; set; }

		/// <summary>
		/// 是否可以输入负值
		/// </summary>
		private bool IsEnableNegative { get; set; }

		/// <summary>
		/// 数值范围的描述
		/// </summary>
		private string RangeDes { get; set; }

		/// <summary>
		/// 键盘配置文件 标题
		/// </summary>
		private object KeyboardTitle { get; set; }

		/// <summary>
		/// 是否可以为空
		/// </summary>
		private bool IsCanEmpty { get; set; }

		/// <summary>
		/// 输入框的最大长度
		/// </summary>
		private int MaxLength { get; set; } = 16;
		#endregion

		/// <summary>
		/// DataContext is the window itself so that XAML bindings resolve to the dependency
		/// properties above; InitializeComponent runs first so named controls such as Dot exist
		/// before the public constructor touches them.
		/// </summary>
		private HeadHeightKeyboard() : base(false)
		{
			InitializeComponent();
			this.DataContext = this;
			this.Loaded += OnWindowLoaded;
		}

		/// <summary>
		/// 值范围数字键盘
		/// </summary>
		/// <param name="title"></param>
		/// <param name="keyboardValueRange"></param>
		/// <param name="currentValue"></param>
		/// <param name="accuracy"></param>
		/// <param name="isLiquidController"></param>
		/// <param name="headHeightType"></param>
		public HeadHeightKeyboard(object title, ValueRangeType keyboardValueRange ,string currentValue ="", int accuracy = -1,bool isLiquidController = false ,
																					HeadHeightType headHeightType = HeadHeightType.Control) : this()
		{

			#region binding public Property
			CurrentValue = currentValue;
			KeyboardValueRange = keyboardValueRange;
			// The same text serves as the range label and as the error prompt in PatternLoad.
			RangeDes = keyboardValueRange.ToDecimalString(6);   
			Accuracy = accuracy;
			KeyboardTitle = title;
			// Always false here, so the empty-input branch of CheckResult never accepts and an
			// empty box cannot be confirmed.
			IsCanEmpty = false;
			IsLiquidController = isLiquidController;
			HeadHeightType = headHeightType;
			#endregion

			// Must run after Accuracy is set; it may disable the Dot button or replace
			// CurrentValue with its rounded form before the window loads.
			FormatCurrentValue();
		}
		/// <summary>
		/// 窗口加载完成后
		/// </summary>
		private void OnWindowLoaded(object sender,RoutedEventArgs e)
		{
			// Runs before PatternLoad so the box shows the starting value; it runs again just
			// below, and each run removes EIBPreviewKeyDown before adding it, so it is attached once.
			InputBoxInit();
			PatternLoad();

			InputBoxInit();
			if (InputBox != null && !string.IsNullOrEmpty(InputBox.Text))
			{
				InputBackground.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		///  输入框初始化
		/// </summary>
		private void InputBoxInit()
		{
			InputBox.Text = CurrentValue.ToString();
			NormalInputBox.PreviewKeyDown -= EIBPreviewKeyDown;
			NormalInputBox.PreviewKeyDown += EIBPreviewKeyDown;
		}

		/// <summary>
		/// 当值范围下限值穿负数时  隐藏加减号按钮
		/// </summary>
		private void PatternLoad()
		{
			KBRange.Text = RangeDes;

			// A range that cannot hold negatives disables the sign button, and
			// PlusSpritMinusInstert checks PlusOrMinus.IsEnabled, so the keyboard's +/- keys are
			// blocked too.
			if (KeyboardValueRange.LowerValue >= 0)
			{
				PlusOrMinus.IsEnabled = false;
			}
			// A title that is not a string is shown through its ToString(). A null title leaves
			// the title empty.
			if (!(KeyboardTitle is null) && KeyboardTitle.GetType() == typeof(string))
			{
				TextBlock WinTitle = new TextBlock()
				{
					Text = KeyboardTitle.ToString()
				}
				as TextBlock;

				Title = WinTitle.Text;
			}
			else
			{
				Title = KeyboardTitle?.ToString();
			}
			LanguageResource language = LanguageHelper.LanguageResource;
			// A range with no description falls back to a localized generic message.
			if(!string.IsNullOrEmpty(RangeDes))
			{
				txbErrorPrompt.Text = RangeDes;
			}
			else
			{
				txbErrorPrompt.Text = language["LAN_PleaseEnterCorrecValue"];
			}
		   
		}

		/// <summary>
		/// 修正当前值，保留指定有效小数位
		/// 涉及四舍五入 并 截取小数点位数
		/// </summary>
		/// <param name="value">小数</param>
		/// <param name="accuracy">有效小数位</param>
		/// <returns></returns>
		private string RoundCurrentValue(string value, int accuracy)
		{
			// -1 means no rounding and the text passes through unchanged, even if it is not a
			// number. With any other accuracy, unparseable text becomes empty, and a number is
			// rounded only when GetDataDigits reports more digits than accuracy allows.
			if (accuracy != -1)
			{
				if (double.TryParse(value, out double temp))
				{
					int digit = Configuration.DecimalDigitsRound.GetDataDigits(temp);
					if (digit > accuracy)
					{
						value = Configuration.DecimalDigitsRound.Round(temp, accuracy);
					}
				}
				else
				{
					value = string.Empty;
				}
			}
			return value;
		}

		/// <summary>
		/// 保留指定有效小数位
		/// </summary>
		private void FormatCurrentValue()
		{
			// -1 leaves the value as given. 0 disables the Dot button (DotHandler checks it) but
			// does not round the starting value here. Any other accuracy rounds it now.
			switch (Accuracy)
			{
				case -1:

					break;
				case 0:
					Dot.IsEnabled = false;
					break;
				default:
					CurrentValue = RoundCurrentValue(CurrentValue, Accuracy);
					break;
			}
		}

		#region 键盘逻辑
		/// <summary>
		/// 关闭窗口
		/// </summary>
		/// <param name="closeButtonType"></param>
		private void CloseWindow(CloseButtonType closeButtonType)
		{
			// Both paths set DialogResult before calling WindowClosed, so the caller can tell
			// confirm from cancel.
			switch (closeButtonType)
			{
				case CloseButtonType.Cancel:
					this.DialogResult = false;

					WindowClosed(this, null);
					break;
				case CloseButtonType.Confirm:
					this.DialogResult = true;
					WindowClosed(this, null);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 预览键盘事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Mirrors what on-screen buttons carry: strings for digits and commands, and an Image
			// whose Tag names Backspace or Enter, so both input paths share IdentifyKeyContent.
			object keyContent = null;
			//数字
			switch (e.Key)
			{
				case Key.NumPad0:
				case Key.D0:
					keyContent = _zero;
					break;
				case Key.NumPad1:
				case Key.D1:
					keyContent = "1";
					break;
				case Key.NumPad2:
				case Key.D2:
					keyContent = "2";
					break;
				case Key.NumPad3:
				case Key.D3:
					keyContent = "3";
					break;
				case Key.NumPad4:
				case Key.D4:
					keyContent = "4";
					break;
				case Key.NumPad5:
				case Key.D5:
					keyContent = "5";
					break;
				case Key.NumPad6:
				case Key.D6:
					keyContent = "6";
					break;
				case Key.NumPad7:
				case Key.D7:
					keyContent = "7";
					break;
				case Key.NumPad8:
				case Key.D8:
					keyContent = "8";
					break;
				case Key.NumPad9:
				case Key.D9:
					keyContent = "9";
					break;
				case Key.Decimal:
				case Key.OemPeriod:
					keyContent = ".";
					break;
				// Both minus and plus keys map to the same sign toggle.
				case Key.OemMinus:
				case Key.Subtract:
				case Key.Add:
				case Key.OemPlus:
					keyContent = _plusSpritMinus;
					break;
				case Key.Back:
					Image image = new Image();
					image.Tag = "Backspace";
					keyContent = image;
					break;
				case Key.Enter:
					Image image2 = new Image();
					image2.Tag = "Enter";
					keyContent = image2;
					break;
				case Key.C:
					keyContent = "C";
					break;
				default:
					break;
			}
			if (!(keyContent is null))
			{
				IdentifyKeyContent(keyContent);
			}
			// Set for every key, mapped or not, so the box never receives raw typing and letters
			// other than C are dropped.
			e.Handled = true;
		}

		/// <summary>
		/// 键盘事
		/// </summary>
		/// <param name="keyContent"></param>
		private void IdentifyKeyContent(object keyContent)
		{
			// Exact type comparison: content that is neither a string nor an Image does nothing.
			Type type = keyContent.GetType();
			if (type == typeof(string))
			{
				switch (keyContent.ToString())
				{
					case ".":
						DotHandler();
						break;
					case _plusSpritMinus:
						PlusSpritMinusHandler();
						break;
					case "C":
						RemoveAllHandler();
						break;
					default:
						AddInputStr(keyContent.ToString());
						break;
				}
			   
				//隐藏错误提示文本
				ErrorPromptText.Visibility = Visibility.Hidden;
			}
			else if (type == typeof(Image))
			{
				Image image = keyContent as Image;
				if (image.Tag is string tagStr)
				{
					switch (tagStr)
					{
						case "Backspace":
							RemoveInput();
							//隐藏错误提示文本
							ErrorPromptText.Visibility = Visibility.Hidden;
							break;

						case "Enter":
							Confirm();
							break;
					}
				}
			}
		}

		/// <summary>
		/// 添加输入值
		/// </summary>
		/// <param name="addStr">输入字符串</param>
		private void AddInputStr(string addStr)
		{
			AddInputSingle(addStr, InputBox, InputBackground);
		}
		private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
		{
			// The length limit applies only when appending; replacing a selected text always
			// accepts the key.
			if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength) return;

			textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];

			// Selected text is replaced: with "12.5" selected, pressing 7 gives "7" and clears the
			// selection.
			if (textBackground.Visibility == Visibility.Visible)
			{
				textBlock.Text = addStr;

				textBackground.Visibility = Visibility.Hidden;
			}
			else
				textBlock.Text += addStr;
		}

		/// <summary>
		/// 移除最后一位输入
		/// </summary>
		private void RemoveInput()
		{
			if (string.IsNullOrEmpty(InputBox.Text))
				return;
			// With the text selected, backspace clears all of it instead of one character.
			if (InputBackground.Visibility == Visibility.Visible)
			{
				InputBox.Text = string.Empty;
			}
			else
			{
				InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
			}
		}

		/// <summary>
		/// Dot键事件
		/// </summary>
		private void DotHandler()
		{
			// Allows a single decimal point and nothing when accuracy is 0.
			if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
			{
				AddInputStr(_dot);
			}
		}

		private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
		{
			// At full length (16 by default) a leading minus can still be removed, but a minus can
			// no longer be added.
			if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length == MaxLength && textBlock.Text.StartsWith(_minus))
			{
				textBlock.Text = textBlock.Text.Remove(0, 1);
			}
			else if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength)
				return;
			else
			{
				if (PlusOrMinus.IsEnabled)
				{
					// A selected text is cleared first, so pressing the sign key on a selection
					// yields "-".
					if(textBackground.Visibility == Visibility.Visible)
					{
						textBlock.Text = string.Empty;
						textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
						textBackground.Visibility = Visibility.Hidden;
					}

					if (textBlock.Text.StartsWith(_minus))
					{
						textBlock.Text = textBlock.Text.Remove(0, 1);
					}
					else if (textBlock.Text == _zero)
						textBlock.Text = _minus;
					else
					{
						textBlock.Text = _minus + textBlock.Text;
					}
				}
			}
		}

		/// <summary>
		///  + / - 键事件
		/// </summary>
		private void PlusSpritMinusHandler()
		{
			
			PlusSpritMinusInstert(InputBox, InputBackground);
		}

		/// <summary>
		/// clear键事件
		/// </summary>
		private void RemoveAllHandler()
		{
			InputBox.Text = string.Empty;
		}

		private enum CloseButtonType
		{
			/// <summary>
			/// 取消按钮类型
			/// </summary>
			Cancel,
			/// <summary>
			/// 确认按钮类型
			/// </summary>
			Confirm
		}

		/// <summary>
		/// 确认
		/// </summary>
		private void Confirm()
		{
			// Reached both from the Enter key and from the confirm button.
			bool result = CheckResult();
			if (result)
			{
				CloseWindow(CloseButtonType.Confirm);
			}
			else
			{
				//显示提示文字

				ErrorPromptText.Visibility = Visibility.Visible;
				// The red colour lasts until the next digit, because AddInputSingle resets the
				// foreground. Showing InputBackground marks the rejected text as selected so the
				// next digit replaces it.
				InputBox.Foreground =(Brush) new BrushConverter().ConvertFromString("#FF0000");
				InputBackground.Visibility = Visibility.Visible;
				SoundHelper.PlayErrorAudio();
			}
		}

		/// <summary>
		/// 检查输入值正确与否
		/// </summary>
		/// <returns></returns>
		private bool CheckResult()
		{
			bool result = false;
			try
			{
				string inputValue = InputBox.Text;
				// Parsing uses the current culture. Partial entries such as "-" or "." fail here
				// and are rejected. Any exception in the check is logged below and leaves the
				// result false.
				if (Double.TryParse(inputValue,out var doubleValue))
				{
					if (KeyboardValueRange.Contains((decimal)doubleValue))
					{
						result = true;

						// The raw text is range-checked; the stored value is the text rounded to
						// Accuracy.
						CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
					}
				}
				else if(string.IsNullOrEmpty(inputValue) && IsCanEmpty)
				{
					result = true;
					CurrentValue = string.Empty;
				}
			}
			catch(Exception err)
			{
				ProgramLogHelper.Warn(err.Message, "UI");
			}
			return result;
		}
		#endregion

		#region Button click
		/// <summary>
		/// 按键点击
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void KeyButtonClick(object sender, RoutedEventArgs e)
		{
			// Button content must match the keyboard path's forms, a string or a tagged Image, to
			// have any effect.
			Button button = sender as Button;
			IdentifyKeyContent(button.Content);
		}

		/// <summary>
		/// 关闭按钮点击
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CloseCancle(object sender, MouseButtonEventArgs e)
		{
			// The key tone plays only on this cancel path and only when enabled in the user
			// configuration.
			if (UserConfig.Instance.IsEnableButtonTone)
				SoundHelper.PlayKeyTone();

			CloseWindow(CloseButtonType.Cancel);
		}

		/// <summary>
		/// 确认按钮点击
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CloseConfirm(object sender, RoutedEventArgs e)
		{
			Confirm();
		}
		#endregion

		/// <summary>
		/// Clicking the box toggles the selected state, which decides whether the next digit
		/// replaces or appends.
		/// </summary>
		private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			//隐藏错误提示文本
			ErrorPromptText.Visibility = Visibility.Hidden;


			if (InputBackground.Visibility == Visibility.Visible)
			{
				InputBackground.Visibility = Visibility.Hidden;
			}
			else
			{
				InputBackground.Visibility = Visibility.Visible;
			}
		}

		private void gdHeadHeightTip_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Each click flips the tip's visibility flag.
			IsShowHeadHeightTip = !IsShowHeadHeightTip;
		}
	}
}
