/*
 * Fades its item containers in and out one after another in an endless loop. Each prepared
 * container adds a clone of Animation to one shared storyboard, with a begin time set by its index
 * and AnimationOverlap. The first container also gets a second clone at index Items.Count,
 * shortened to AnimationOverlap, to close the loop. Preparing the last container starts the
 * storyboard with AnimationOffset as its begin time.
 */
namespace item.FenriVo.Wpf.Controls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;

	public class FadingTextBlock : ItemsControl
	{
		public static readonly DependencyProperty AnimationProperty = System.Windows.DependencyProperty.Register("Animation", typeof(DoubleAnimationBase), typeof(FadingTextBlock));
		public static readonly DependencyProperty AnimationOverlapProperty = System.Windows.DependencyProperty.Register("AnimationOverlap", typeof(TimeSpan), typeof(FadingTextBlock));
		public static readonly DependencyProperty AnimationOffsetProperty = System.Windows.DependencyProperty.Register("AnimationOffset", typeof(TimeSpan), typeof(FadingTextBlock));
		
		public DoubleAnimationBase Animation
		{
			get { return (DoubleAnimationBase)GetValue(AnimationProperty); }
			set { SetValue(AnimationProperty, value); }
		}

		public TimeSpan AnimationOverlap
		{
			get { return (TimeSpan)GetValue(AnimationOverlapProperty); }
			set { SetValue(AnimationOverlapProperty, value); }
		}

		public TimeSpan AnimationOffset
		{
			get { return (TimeSpan)GetValue(AnimationOffsetProperty); }
			set { SetValue(AnimationOffsetProperty, value); }
		}

		private Storyboard storyboard = new Storyboard();

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);

			// Timing rests on the item's position in Items, and the storyboard starts when the
			// last index is prepared.
			var index = Items.IndexOf(item);
			var target = element as UIElement;
			
			var animation = CreateAnimation(target, index);
			storyboard.Children.Add(animation);

			// With a single item this branch is taken for index 0, so the Begin call below is not
			// reached.
			if (index == 0)
			{
				var overlapAnimation = CreateAnimation(target, Items.Count);
				overlapAnimation.Duration = AnimationOverlap;
				storyboard.Children.Add(overlapAnimation);
			}
			else if (index == Items.Count - 1)
			{
				storyboard.RepeatBehavior = RepeatBehavior.Forever;
				storyboard.BeginTime = AnimationOffset;
				storyboard.Begin(this, true);
			}
		}

		private AnimationTimeline CreateAnimation(UIElement target, int index)
		{
			// Animation must be set, and its Duration must hold a TimeSpan for the timing maths
			// below.
			var animation = (DoubleAnimationBase)Animation.Clone();
			
			if (index == 0)
			{
				animation.BeginTime = AnimationOverlap.Negate();
			}
			else
			{
				var duration = animation.Duration.TimeSpan.TotalSeconds;
				var overlap = AnimationOverlap.TotalSeconds;
				// With a 2 s duration and 0.5 s overlap, index 1 begins at 1.0 s and index 2 at
				// 2.5 s; index 0 begins at -0.5 s.
				animation.BeginTime = TimeSpan.FromSeconds((duration - overlap) * index - overlap);
			}

			Storyboard.SetTarget(animation, target);
			Storyboard.SetTargetProperty(animation, new System.Windows.PropertyPath(OpacityProperty));
			// Only the first item starts visible; the others stay at opacity 0 until their own
			// animation runs.
			target.SetValue(OpacityProperty, index == 0 ? 1.0 : 0.0);

			return animation;
		}
	}
}
