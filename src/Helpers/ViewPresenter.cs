/*
 * Swaps displayed content with an animated transition. Setting Content wraps the value in a new
 * hidden ContentPresenter beneath the current one and chooses a storyboard. With no previous
 * content or no storyboard, the new content shows at once. Otherwise the storyboard starts once
 * the content reports ready, and its animated translate fractions are scaled by the control's size
 * into each presenter's TranslateTransform. On completion the old presenter is dropped and the new
 * one becomes current; Content changes made during a transition are held back and the latest value
 * is shown afterwards.
 */
namespace Helpers {
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Lets XAML child elements be assigned to Content.
	/// </summary>
	[ContentProperty("Content")]
	public class ViewPresenter : Control {
		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.Register("Content", typeof(object), typeof(ViewPresenter), new PropertyMetadata(null, RaiseContentChanged));
		/// <summary>
		/// Registered through StoryboardPropertyClass, so each assigned storyboard is stored as a
		/// clone.
		/// </summary>
		public static readonly DependencyProperty DefaultStoryboardProperty =
			StoryboardPropertyClass.Register("DefaultStoryboard", typeof(ViewPresenter), null);
		/// <summary>
		/// Resource key of the storyboard to use; when non-empty it takes precedence over
		/// StoryboardSelector.
		/// </summary>
		public static readonly DependencyProperty StoryboardProperty =
			DependencyProperty.Register("Storyboard", typeof(string), typeof(ViewPresenter), new PropertyMetadata(string.Empty));
		/// <summary>
		/// Maps the incoming content to a resource key, consulted only when Storyboard is empty.
		/// </summary>
		public static readonly DependencyProperty StoryboardSelectorProperty =
			DependencyProperty.Register("StoryboardSelector", typeof(Func<object, string>), typeof(ViewPresenter), new PropertyMetadata(null));
		/// <summary>
		/// Presenter currently shown; null until the first content change finishes.
		/// </summary>
		public static readonly DependencyProperty OldContentProperty =
			DependencyProperty.Register("OldContent", typeof(ContentPresenter), typeof(ViewPresenter), new PropertyMetadata(null));
		/// <summary>
		/// Presenter being brought in; non-null only while a transition is in progress.
		/// </summary>
		public static readonly DependencyProperty NewContentProperty =
			DependencyProperty.Register("NewContent", typeof(ContentPresenter), typeof(ViewPresenter), new PropertyMetadata(null));
		/// <summary>
		/// Translate values are fractions of the control's size: OldContentTranslateX = -1 with
		/// ActualWidth 500 moves the old content to X = -500.
		/// </summary>
		public static readonly DependencyProperty OldContentTranslateXProperty =
			DependencyProperty.Register("OldContentTranslateX", typeof(double), typeof(ViewPresenter), new PropertyMetadata(0.0, RaiseOldContentTranslateXChanged));
		public static readonly DependencyProperty NewContentTranslateXProperty =
			DependencyProperty.Register("NewContentTranslateX", typeof(double), typeof(ViewPresenter), new PropertyMetadata(0.0, RaiseNewContentTranslateXChanged));
		public static readonly DependencyProperty OldContentTranslateYProperty =
			DependencyProperty.Register("OldContentTranslateY", typeof(double), typeof(ViewPresenter), new PropertyMetadata(0.0, RaiseOldContentTranslateYChanged));
		public static readonly DependencyProperty NewContentTranslateYProperty =
			DependencyProperty.Register("NewContentTranslateY", typeof(double), typeof(ViewPresenter), new PropertyMetadata(0.0, RaiseNewContentTranslateYChanged));

		/// <summary>
		/// True from the start of a content change until FinishContentChanging; it gates the
		/// translate callbacks and queues further content changes.
		/// </summary>
		private bool animationInProgress = false;
		/// <summary>
		/// Template part; null until OnApplyTemplate, which adds any presenters created earlier.
		/// </summary>
		private Grid grid;
		private Storyboard storyboard;
		/// <summary>
		/// Records only that a change arrived mid-transition; the value shown afterwards is read
		/// from Content, so intermediate values are skipped.
		/// </summary>
		private bool contentChanged = false;
		/// <summary>
		/// Caches one clone per resource key, including null results, so a missing key is not
		/// looked up again.
		/// </summary>
		private Dictionary<string, Storyboard> storyboardFromResources = new Dictionary<string, Storyboard>();

		public ViewPresenter() {
			DefaultStyleKey = typeof(ViewPresenter);
			// Resizing must recompute the clip and the pixel offsets derived from the size.
			SizeChanged += OnSizeChanged;
		}

		// параметры
		public object Content {
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}
		public Storyboard DefaultStoryboard {
			get { return (Storyboard)GetValue(DefaultStoryboardProperty); }
			set { SetValue(DefaultStoryboardProperty, value); }
		}
		public string Storyboard {
			get { return (string)GetValue(StoryboardProperty); }
			set { SetValue(StoryboardProperty, value); }
		}
		public Func<object, string> StoryboardSelector {
			get { return (Func<object, string>)GetValue(StoryboardSelectorProperty); }
			set { SetValue(StoryboardSelectorProperty, value); }
		}

		public ContentPresenter OldContent {
			get { return (ContentPresenter)GetValue(OldContentProperty); }
			private set { SetValue(OldContentProperty, value); }
		}
		public ContentPresenter NewContent {
			get { return (ContentPresenter)GetValue(NewContentProperty); }
			private set { SetValue(NewContentProperty, value); }
		}

		public double OldContentTranslateX {
			get { return (double)GetValue(OldContentTranslateXProperty); }
			set { SetValue(OldContentTranslateXProperty, value); }
		}
		public double NewContentTranslateX {
			get { return (double)GetValue(NewContentTranslateXProperty); }
			set { SetValue(NewContentTranslateXProperty, value); }
		}
		public double OldContentTranslateY {
			get { return (double)GetValue(OldContentTranslateYProperty); }
			set { SetValue(OldContentTranslateYProperty, value); }
		}
		public double NewContentTranslateY {
			get { return (double)GetValue(NewContentTranslateYProperty); }
			set { SetValue(NewContentTranslateYProperty, value); }
		}

		/// <summary>
		/// Relies on InitTransform's layout: the TransformGroup holds the scale at index 0 and the
		/// translate at index 1.
		/// </summary>
		private TranslateTransform OldContentTranslate {
			get { return ((TransformGroup)OldContent.RenderTransform).Children[1] as TranslateTransform; }
		}
		private TranslateTransform NewContentTranslate {
			get { return ((TransformGroup)NewContent.RenderTransform).Children[1] as TranslateTransform; }
		}

		protected virtual void SubscribeToReady(object view, EventHandler handler) {
			IView viewPage = view as IView;
			if(viewPage != null)
				viewPage.Ready += handler;
		}
		protected virtual void UnsubscribeFromReady(object view, EventHandler handler) {
			IView viewPage = view as IView;
			if(viewPage != null)
				viewPage.Ready -= handler;
		}
		/// <summary>
		/// Content that does not implement IView counts as ready immediately.
		/// </summary>
		protected virtual bool IsReady(object view) {
			IView viewPage = view as IView;
			return viewPage == null || viewPage.IsReady;
		}

		/// <summary>
		/// Looks only in this control's own Resources; the cached clone is reused for every later
		/// transition with the same key, leaving the resource instance untouched by SetTarget and
		/// the Completed handler.
		/// </summary>
		private Storyboard GetStoryboardFromResources(string name) {
			Storyboard storyboard;
			if(!storyboardFromResources.TryGetValue(name, out storyboard)) {
				storyboard = Resources[name] as Storyboard;
				if(storyboard != null)
					storyboard = storyboard.Clone();
				storyboardFromResources.Add(name, storyboard);
			}
			return storyboard;
		}
		/// <summary>
		/// Precedence is Storyboard name, then StoryboardSelector, then DefaultStoryboard; with
		/// Storyboard empty and a selector returning "Slide", the cached clone of resource "Slide"
		/// is used.
		/// </summary>
		private void SetStoryboard(object content) {
			if(string.IsNullOrEmpty(Storyboard) && StoryboardSelector == null) {
				storyboard = DefaultStoryboard;
				return;
			}
			string storyboardName = string.IsNullOrEmpty(Storyboard) ? StoryboardSelector(content) : Storyboard;
			storyboard = GetStoryboardFromResources(storyboardName);
		}
		private void RaiseContentChanged(object oldValue, object newValue) {
			if(animationInProgress) {
				contentChanged = true;
				return;
			}
			// Set before anything else so a Content change raised during the steps below is queued
			// rather than started.
			animationInProgress = true;
			NewContent = new ContentPresenter() {
				Content = newValue,
				RenderTransformOrigin = new Point(0.5, 0.5),
				Opacity = 0.0,
			};
			// Z-index 5 keeps the incoming presenter beneath the current one, which
			// FinishContentChanging gives 10.
			Panel.SetZIndex(NewContent, 5);
			InitTransform(NewContent);
			if(grid != null)
				grid.Children.Add(NewContent);
			SetStoryboard(newValue);
			// First content or no storyboard: show the new content immediately with no animation.
			if(OldContent == null || storyboard == null) {
				NewContent.Opacity = 1.0;
				FinishContentChanging();
				return;
			}
			// Targeting this control lets the storyboard animate its translate fraction
			// properties.
			System.Windows.Media.Animation.Storyboard.SetTarget(storyboard, this);
			storyboard.Completed += OnStoryboardCompleted;
			// Subscribing before the IsReady check means readiness is caught whichever comes
			// first; passing newValue as sender lets OnNewValueReady remove the handler just
			// added.
			SubscribeToReady(newValue, OnNewValueReady);
			if(IsReady(newValue))
				OnNewValueReady(newValue, null);
		}
		/// <summary>
		/// The handler is detached because the cached clone is reused by later transitions; Stop
		/// drops the animated values so the translate fractions return to their base values.
		/// </summary>
		private void OnStoryboardCompleted(object sender, EventArgs e) {
			NewContent.Opacity = 1.0;
			storyboard.Completed -= OnStoryboardCompleted;
			storyboard.Stop();
			storyboard = null;
			FinishContentChanging();
		}
		private void OnNewValueReady(object sender, EventArgs e) {
			UnsubscribeFromReady(sender, OnNewValueReady);
			storyboard.Begin();
		}
		/// <summary>
		/// Removes the old presenter, promotes the new one with a fresh transform so leftover
		/// offsets vanish, raises it to z-index 10, then replays any queued change using the
		/// current Content.
		/// </summary>
		private void FinishContentChanging() {			
			if(grid != null)
				grid.Children.Remove(OldContent);
			OldContent = NewContent;
			NewContent = null;
			InitTransform(OldContent);
			Panel.SetZIndex(OldContent, 10);
			animationInProgress = false;
			if(contentChanged) {
				contentChanged = false;
				RaiseContentChanged(null, Content);
			}
		}
		/// <summary>
		/// The order of children matters: the translate accessors read index 1.
		/// </summary>
		private void InitTransform(ContentPresenter content) {
			TransformGroup transformGroup = new TransformGroup();
			transformGroup.Children.Add(new ScaleTransform());
			transformGroup.Children.Add(new TranslateTransform());
			content.RenderTransform = transformGroup;
		}
		/// <summary>
		/// Clipping to the control's bounds hides content while it is translated outside, and X
		/// offsets are reapplied because they scale with ActualWidth.
		/// </summary>
		private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
			Clip = new RectangleGeometry() {
				 Rect = new Rect(0.0, 0.0, ActualWidth, ActualHeight),
			};
			if(OldContent != null)
				RaiseOldContentTranslateXChanged();
			if(NewContent != null)
				RaiseNewContentTranslateXChanged();
		}
		/// <summary>
		/// Static callbacks forward to the instance methods of the owning ViewPresenter.
		/// </summary>
		private static void RaiseContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((ViewPresenter)d).RaiseContentChanged(e.OldValue, e.NewValue);
		}
		private static void RaiseOldContentTranslateXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((ViewPresenter)d).RaiseOldContentTranslateXChanged();
		}
		private static void RaiseNewContentTranslateXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((ViewPresenter)d).RaiseNewContentTranslateXChanged();
		}
		private static void RaiseOldContentTranslateYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((ViewPresenter)d).RaiseOldContentTranslateYChanged();
		}
		private static void RaiseNewContentTranslateYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((ViewPresenter)d).RaiseNewContentTranslateYChanged();
		}
		/// <summary>
		/// Ignored outside a transition, when OldContent's transform has been reset by
		/// FinishContentChanging.
		/// </summary>
		private void RaiseOldContentTranslateXChanged() {
			if(!animationInProgress) return;
			OldContentTranslate.X = OldContentTranslateX * ActualWidth;
		}
		private void RaiseNewContentTranslateXChanged() {
			if(!animationInProgress) return;
			NewContentTranslate.X = NewContentTranslateX * ActualWidth;
		}
		private void RaiseOldContentTranslateYChanged() {
			if(!animationInProgress) return;
			OldContentTranslate.Y = OldContentTranslateY * ActualHeight;
		}
		private void RaiseNewContentTranslateYChanged() {
			if(!animationInProgress) return;
			NewContentTranslate.Y = NewContentTranslateY * ActualHeight;
		}

		/// <summary>
		/// The template must supply a Grid named "Grid"; presenters created before the template was
		/// applied are added here.
		/// </summary>
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			grid = (Grid)GetTemplateChild("Grid");
			if(OldContent != null)
				grid.Children.Add(OldContent);
			if(NewContent != null)
				grid.Children.Add(NewContent);
		}
	}

	/// <summary>
	/// Content implementing this can hold back a transition until it raises Ready.
	/// </summary>
	public interface IView {
		bool IsReady { get; }
		event EventHandler Ready;
		void Appear();
	}

	/// <summary>
	/// Registers Storyboard-typed dependency properties whose values are coerced to clones.
	/// </summary>
	public static class StoryboardPropertyClass {
		public static DependencyProperty Register(string name, Type ownerType, object defaultValue) {
			return Register(name, ownerType, defaultValue, null);
		}
		public static DependencyProperty Register(string name, Type ownerType, object defaultValue, PropertyChangedCallback propertyChangedCallback) {
			return DependencyProperty.Register(name, typeof(Storyboard), ownerType, new PropertyMetadata(defaultValue, propertyChangedCallback, CoerceStoryboard));
		}
		/// <summary>
		/// Cloning gives each owner its own copy, so SetTarget and Completed handlers never touch
		/// the assigned instance; null stays null.
		/// </summary>
		static object CoerceStoryboard(DependencyObject d, object source) {
			Storyboard storyboard = (Storyboard)source;
			return storyboard != null ? storyboard.Clone() : null;
		}
	}
}
