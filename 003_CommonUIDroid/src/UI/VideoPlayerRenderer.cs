/*
 * Renders the shared VideoPlayer control as an inflated layout holding a VideoView and a play
 * button, and hands Play, Pause, Stop and BackToNormalSize to shared code as delegates on the
 * element. Full-screen mode inflates a second copy of the same layout over the activity content
 * and carries the playback position and playing state across; leaving it removes that copy and
 * restores both on the inline view. Each operation targets the inline or full-screen view
 * according to the element's IsFullScreen, and UpdatePlayerState sets visibility and the preview
 * frame for that view.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Common.UI.CustomControls;
using System;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
#nullable disable
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.VideoPlayer), typeof(Common.UI.Droid.CustomControlRenderers.VideoPlayerRenderer))]

namespace Common.UI.Droid.CustomControlRenderers;

public class VideoPlayerRenderer : ViewRenderer<VideoPlayer, RelativeLayout>, MediaPlayer.IOnPreparedListener, IJavaObject, IDisposable, Java.Interop.IJavaPeerable, MediaPlayer.IOnErrorListener
{
  private ExtendedMediaController _mediaController;
  /// <summary>
  /// Full-screen fields are null until OnSwitchMode enters full screen and are disposed and nulled
  /// again by BackToNormalSize.
  /// </summary>
  private ExtendedMediaController _mediaControllerFullScreen;
  private VideoView _videoView;
  private VideoView _videoViewFullScreen;
  private ImageButton _playButton;
  private ImageButton _playButtonFullScreen;
  private RelativeLayout _relativeLayoutFullScreen;
  /// <summary>
  /// Holds FileName, or an empty string when it is blank, so the full-screen view can load the same
  /// file.
  /// </summary>
  private string _videoFileName;
  /// <summary>
  /// Frame shown as the active view's background while not playing; owned here and disposed on each
  /// file change and on dispose.
  /// </summary>
  private BitmapDrawable _previewBitmap;

  public VideoPlayerRenderer(Context context)
    : base(context)
  {
  }

  public void OnPrepared(MediaPlayer mediaPlayer)
  {
    // Both video views register this listener, so every prepared player loops.
    if (mediaPlayer == null)
      return;
    mediaPlayer.Looping = true;
  }

  public bool OnError(MediaPlayer mp, [GeneratedEnum] MediaError what, int extra)
  {
    // The error is reported handled only when the active view is not playing; while it plays false
    // is returned and VideoView's own error handling goes on.
    return base.Element.IsFullScreen ? !this._videoViewFullScreen.IsPlaying : !this._videoView.IsPlaying;
  }

  protected override void OnElementChanged(
    ElementChangedEventArgs<VideoPlayer> e)
  {
    // The layout is inflated once and kept across element changes, before the base call so the
    // control already exists.
    if (this.Control == null)
    {
      LayoutInflater systemService = (LayoutInflater) this.Context.GetSystemService("layout_inflater");
      RelativeLayout relativeLayout = (RelativeLayout) systemService.Inflate(Resource.Layout.video_player, (ViewGroup) null);
      this.SetNativeControl(relativeLayout);
    }
    base.OnElementChanged(e);
    if (e?.NewElement == null)
      return;
    // CreateVideoPlayer must precede SetVideoFile, which uses the view and button it looks up; the
    // delegates then let shared code drive playback.
    this.CreateVideoPlayer();
    this.SetVideoFile();
    base.Element.Play = new Action(this.Play);
    base.Element.Pause = new Action(this.Pause);
    base.Element.Stop = new Action(this.Stop);
    base.Element.BackToNormalSize = new Action(this.BackToNormalSize);
  }

  protected override void OnElementPropertyChanged(
    object sender,
    PropertyChangedEventArgs e)
  {
    base.OnElementPropertyChanged(sender, e);
    if (!(e?.PropertyName == VideoPlayer.FileNameProperty.PropertyName))
      return;
    this.SetVideoFile();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      // Leaving full screen first takes the overlay off the activity content and releases the
      // full-screen views before the inline ones are disposed.
      if (base.Element.IsFullScreen)
        this.BackToNormalSize();
      this._mediaController?.Dispose();
      this._videoView?.Dispose();
      if (this._playButton != null)
      {
        this._playButton.Click -= new EventHandler(this.PlayButtonClickHandler);
        this._playButton.Dispose();
      }
      this._previewBitmap?.Dispose();
      this._relativeLayoutFullScreen?.Dispose();
      this._playButtonFullScreen?.Dispose();
      this._videoViewFullScreen?.Dispose();
      this._mediaControllerFullScreen?.Dispose();
    }
    base.Dispose(disposing);
  }

  private void CreateVideoPlayer()
  {
    this._videoView = this.Control.FindViewById<VideoView>(Resource.Id.video_vv);
    this._playButton = this.Control.FindViewById<ImageButton>(Resource.Id.video_ib_playbutton);
    // The controller gets false here and true in full screen, with OnSwitchMode as its callback in
    // both.
    this._mediaController = new ExtendedMediaController(this.Context, false, new System.Action(this.OnSwitchMode));
    this._videoView.SetMediaController((MediaController) this._mediaController);
    this._videoView.SetOnPreparedListener((MediaPlayer.IOnPreparedListener) this);
    this._videoView.SetOnErrorListener((MediaPlayer.IOnErrorListener) this);
    this._playButton.Click += new EventHandler(this.PlayButtonClickHandler);
    this._playButton.BringToFront();
  }

  private void SetVideoFile()
  {
    // Playback is stopped and the old preview disposed before a new file or an empty path is
    // loaded.
    this.Stop();
    if (this._previewBitmap != null)
    {
      this._previewBitmap.Dispose();
      this._previewBitmap = (BitmapDrawable) null;
    }
    this._videoFileName = string.IsNullOrWhiteSpace(base.Element.FileName) ? string.Empty : base.Element.FileName;
    if (string.IsNullOrWhiteSpace(this._videoFileName))
    {
      this._videoView.SetVideoPath(string.Empty);
      this._videoViewFullScreen?.SetVideoPath(string.Empty);
    }
    else
    {
      this._videoViewFullScreen?.SetVideoPath(this._videoFileName);
      this._videoView.SetVideoPath(this._videoFileName);
      using (MediaMetadataRetriever metadataRetriever = new MediaMetadataRetriever())
      {
        metadataRetriever.SetDataSource(this._videoFileName);
        // The preview is the frame at half the inline view's Duration as it reads right after the
        // path is set.
        using (Bitmap frame = metadataRetriever.GetFrameAtTime((long) (this._videoView.Duration / 2)))
        {
          this._previewBitmap = new BitmapDrawable(this.Context.Resources, frame);
          this._videoView.Background = (Drawable) this._previewBitmap;
        }
      }
    }
    this.UpdatePlayerState();
  }

  private void PlayButtonClickHandler(object s, EventArgs args) => this.Play();

  private void Play()
  {
    VideoView videoView = base.Element.IsFullScreen ? this._videoViewFullScreen : this._videoView;
    // A Duration above zero is taken to mean the file is loaded; otherwise a toast reports an
    // unsupported format and nothing plays.
    if (videoView.Duration > 0)
    {
      videoView.Start();
      this.UpdatePlayerState(true);
    }
    else
      Toast.MakeText(this.Context, CommonResources.UnsupportedVideoFormat, ToastLength.Long).Show();
  }

  private void Pause()
  {
    if (base.Element.IsFullScreen)
    {
      this._videoViewFullScreen.Pause();
      // Hiding the controller and refreshing state brings back the preview and the play button.
      this._mediaControllerFullScreen.Hide();
    }
    else
    {
      this._videoView.Pause();
      this._mediaController.Hide();
    }
    this.UpdatePlayerState();
  }

  private void Stop()
  {
    if (base.Element.IsFullScreen)
      this._videoViewFullScreen.StopPlayback();
    else
      this._videoView.StopPlayback();
    this.UpdatePlayerState();
  }

  /// <summary>
  /// Visibility follows FileName: with a file and isPlaying true the video shows without preview
  /// and the button hides; with a file and not playing the preview and button show; with no file
  /// both are gone. In full screen the inline view and button are always hidden.
  /// </summary>
  private void UpdatePlayerState(bool isPlaying = false)
  {
    bool hasFile = !string.IsNullOrWhiteSpace(base.Element.FileName);
    if (base.Element.IsFullScreen)
    {
      this._videoView.Visibility = ViewStates.Gone;
      this._playButton.Visibility = ViewStates.Gone;
      this._videoViewFullScreen.Background = isPlaying ? (Drawable) null : (Drawable) this._previewBitmap;
      this._videoViewFullScreen.Visibility = hasFile ? ViewStates.Visible : ViewStates.Gone;
      this._playButtonFullScreen.Visibility = hasFile && !isPlaying ? ViewStates.Visible : ViewStates.Gone;
    }
    else
    {
      this._videoView.Background = isPlaying ? (Drawable) null : (Drawable) this._previewBitmap;
      this._videoView.Visibility = hasFile ? ViewStates.Visible : ViewStates.Gone;
      this._playButton.Visibility = hasFile && !isPlaying ? ViewStates.Visible : ViewStates.Gone;
    }
  }

  private void BackToNormalSize()
  {
    // Nothing happens unless the context is an Activity with a content view, so in that case the
    // overlay stays.
    if (!(this.Context is Activity context))
      return;
    ViewGroup viewGroup = context.FindViewById<ViewGroup>(global::Android.Resource.Id.Content);
    if (viewGroup == null)
      return;
    // Position and playing state are read before StopPlayback ends playback of the full-screen
    // view.
    int currentPosition = this._videoViewFullScreen.CurrentPosition;
    bool isPlaying = this._videoViewFullScreen.IsPlaying;
    this._videoViewFullScreen.StopPlayback();
    this._mediaControllerFullScreen.Dispose();
    this._mediaControllerFullScreen = (ExtendedMediaController) null;
    // The click handler is removed and the overlay taken off the content view before the views are
    // disposed.
    this._playButtonFullScreen.Click -= new EventHandler(this.PlayButtonClickHandler);
    this._playButtonFullScreen.Dispose();
    viewGroup.RemoveView(this._relativeLayoutFullScreen);
    this._videoViewFullScreen.Dispose();
    this._videoViewFullScreen = (VideoView) null;
    this._relativeLayoutFullScreen.Dispose();
    this._relativeLayoutFullScreen = (RelativeLayout) null;
    this._playButtonFullScreen = (ImageButton) null;
    this._videoView.SeekTo(currentPosition);
    if (isPlaying)
      this._videoView.Start();
    // IsFullScreen is cleared before UpdatePlayerState so the inline branch runs.
    this.Element.IsFullScreen = false;
    this.UpdatePlayerState(isPlaying);
  }

  private void OnSwitchMode()
  {
    if (base.Element.IsFullScreen)
    {
      this.BackToNormalSize();
    }
    else
    {
      if (!(this.Context is Activity context))
        return;
      // Entering full screen pauses the inline view, adds a fresh copy of the layout over the
      // activity content and resumes at the same position, playing only if the inline view was.
      int currentPosition = this._videoView.CurrentPosition;
      bool isPlaying = this._videoView.IsPlaying;
      LayoutInflater systemService = (LayoutInflater) this.Context.GetSystemService("layout_inflater");
      this._videoView.Pause();
      this._relativeLayoutFullScreen = (RelativeLayout) systemService.Inflate(Resource.Layout.video_player, (ViewGroup) null);
      using (ViewGroup.LayoutParams layoutParams = new ViewGroup.LayoutParams(-1, -1))
        context.AddContentView(this._relativeLayoutFullScreen, layoutParams);
      this._videoViewFullScreen = this._relativeLayoutFullScreen.FindViewById<VideoView>(Resource.Id.video_vv);
      this._videoViewFullScreen.SetOnPreparedListener((MediaPlayer.IOnPreparedListener) this);
      this._videoViewFullScreen.SetOnErrorListener((MediaPlayer.IOnErrorListener) this);
      this._playButtonFullScreen = this._relativeLayoutFullScreen.FindViewById<ImageButton>(Resource.Id.video_ib_playbutton);
      this._playButtonFullScreen.Click += new EventHandler(this.PlayButtonClickHandler);
      this._playButtonFullScreen.BringToFront();
      this._mediaControllerFullScreen = new ExtendedMediaController(this._videoViewFullScreen.Context, true, new System.Action(this.OnSwitchMode));
      if (!string.IsNullOrWhiteSpace(this._videoFileName))
        this._videoViewFullScreen.SetVideoPath(this._videoFileName);
      this._videoViewFullScreen.SetMediaController((MediaController) this._mediaControllerFullScreen);
      this._videoViewFullScreen.SeekTo(currentPosition);
      if (isPlaying)
        this._videoViewFullScreen.Start();
      // IsFullScreen is set only after setup so UpdatePlayerState hides the inline view and shows
      // the full-screen one.
      base.Element.IsFullScreen = true;
      this.UpdatePlayerState(isPlaying);
    }
  }
}
