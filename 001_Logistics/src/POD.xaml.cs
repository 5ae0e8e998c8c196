/*
 * Records proof of delivery for a single run-sheet shipment. The first time the page appears, it
 * checks connectivity, reads the origin, server base URL and user from the app's stored
 * properties, then fetches the shipment's tracking details and fills the labels. The user can
 * photograph the delivery. Saving sends the delivery fields as a GET query, then uploads any photo
 * as Base64 inside JSON. A busy popup covers each network call, and HTTP failures open the Network
 * page with the error message.
 */
using System;
using System.Net.Http;
using System.Text;
using Logistics.Model;
using Brinovo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xfx;


namespace Logistics
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class POD : ContentPage
	{
		private const string urlLocation = "GetLocation?mobile=";
		private bool Connection = false;
		private string ind = "Updating...";
		
		private const string Url = "URunSheet";
		string url = "";
		string user = "";
		string OriginName = "";
		string Location_Name = ""; 

		string Loc = "";
		/// <summary>
		/// Static, so it is shared by all instances; each constructor sets it true and OnAppearing
		/// clears it, so coming back from pushed pages such as DigiSign or Network does not fetch
		/// the tracking data again.
		/// </summary>
		public static bool first;

		private const string sUrl = "postPOD";
		private const string trackUrl = "Tracking?AwbNo=";
		readonly HttpClient _client = new HttpClient();
		private RunSheet _awb;
		private TrackResult track;
		private LocationMast loc;
		private MediaFile file;

		public POD(RunSheet awb)
		{
			
			InitializeComponent();
			_awb = awb;
			// This label text is also the awbno sent in both save requests.
			lblAwbNo.Text = _awb.AWBNumber;	
			first = true;
		}

		

		protected override async void OnAppearing()
		{
			if (first)
			{
				Connection = IsBlogReachableAndRunning();
				if (Connection)
				{

					// The keys are read exactly as written, including "OrignName"; the indexer
					// throws if a key was never stored.
					OriginName = App.Current.Properties["OrignName"] as string;
					url = App.Current.Properties["CompanyURL"] as string;
					user = App.Current.Properties["lbluser"] as string;
					
					
					await Navigation.PushPopupAsync(new Indicator(ind));
					var content = "";
				try
				{
					// No separator is added, so the stored base URL must already end with one for
					// "Tracking?AwbNo=" to form a valid path.
					content = await _client.GetStringAsync(url + trackUrl + _awb.AWBNumber);
				}
				catch (HttpRequestException he)
				{
					try
					{
						await PopupNavigation.Instance.PopAsync(true);
					}
						catch (Exception ex)
						{
							await this.DisplayAlert("LoginError", ex.Message, "OK");
						}
						// The Network page replaces the tracking display, and the labels stay
						// unfilled.
						await Navigation.PushAsync(new Network(he.Message));
						return;
					}
					track = JsonConvert.DeserializeObject<TrackResult>(content);

					// Each field is converted with ToString, so a field missing from the JSON
					// throws here, and that exception is not caught in this method.
					lblConsignee.Text = track.Consignee.ToString();
					lblRefNO.Text = track.VendorAwbNo.ToString();
					lblTflag.Text = track.Client.ToString();
					lblProduct.Text = track.Product.ToString();
					lblactWt.Text = track.Weight.ToString();
					lblvolWt.Text = track.Volumetric.ToString();

					lblOrigin.Text = track.Origin.ToString();
					lblDesti.Text = track.Destination.ToString();
					

				await PopupNavigation.Instance.PopAsync(true);

				}
				else
				{
					await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
				}
				base.OnAppearing();
			}


			// Cleared even after the offline alert, so reappearing does not retry the fetch.
			first = false;
		}
		
		


		
		/// <summary>
		/// Reports only the plugin's connectivity flag; no request is made to the server.
		/// </summary>
		public bool IsBlogReachableAndRunning()
		{
			var reachability = CrossConnectivity.Current;

			if (!reachability.IsConnected)
			{
				return false;
			}

			return true;
		}

		async void OnImageClick(object sender, EventArgs e)
		{
			try
			{

				await CrossMedia.Current.Initialize();

				if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
				{
					await DisplayAlert("Message", "Photo Capture And Pick Not Supported", "ok");
					return;
				}


				var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);

				if (camera != PermissionStatus.Granted)
				{
					await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
				}

				await Navigation.PushPopupAsync(new Indicator(ind));
				var media = CrossMedia.Current;
				var options = new StoreCameraMediaOptions
				{
					PhotoSize = PhotoSize.Small				
				};
				// Kept in a field for BtnPODOK_Save; it is null when the user cancels the camera.
				file = await media.TakePhotoAsync(options);

				if (file == null)
				{
					await PopupNavigation.Instance.PopAsync(true);
					return;
				}

				
				// The factory opens a fresh stream each time the image source loads.
				Myimage.Source = ImageSource.FromStream(() => file.GetStream());

				await PopupNavigation.Instance.PopAsync(true);

			}
			
			catch (Exception ex)
			{
				await PopupNavigation.Instance.PopAsync(true);
				await DisplayAlert("Message", ex.Message, "ok");
			}
		}

		async void BtnPODOK_Save(object sender, EventArgs e)
		{
			Connection = IsBlogReachableAndRunning();
			if (Connection)
			{
				try
				{
					await Navigation.PushPopupAsync(new Indicator(ind));
					// Receiver name, phone and remark are escaped and default to empty when blank.
					// Status and AWB are sent as is. The sign field is the picker index, which is
					// -1 when nothing is chosen, and Reason is always empty.
					var strUri = "?awbno=" + lblAwbNo.Text
						+ "&OriginName=" + OriginName.ToString()
						+ "&status=" + lblStatus.Text
						+ "&receName=" + Uri.EscapeDataString(etrReceiver.Text ?? "")
						+ "&receNumber=" + Uri.EscapeDataString(etrPhone.Text ?? "")
						+ "&sign=" + pickSignProof.SelectedIndex
						+ "&mobile=" + user
						+ "&receRemark=" + Uri.EscapeDataString(etrRemark.Text ?? "")
						+ "&Reason=";
					
						var content = "";
					try
					{
						
						
						// The response body is not inspected; only an HTTP failure stops the save.
						content = await _client.GetStringAsync(url + Url + strUri);
					}
					catch (HttpRequestException he)
					{
						try
						{
							await PopupNavigation.Instance.PopAsync(true);
						}
						catch (Exception e1)
						{

						}
						await Navigation.PushAsync(new Network(he.Message));
						return;
					}


					// The photo is uploaded only after the status request succeeds, so a failed
					// upload leaves the status already sent.
					if (file != null)
					{
						PodImage pi = new PodImage { awbno = lblAwbNo.Text };
						// Each GetStream call yields its own stream: one sizes the buffer, the
						// other fills it.
						byte[] b = new byte[file.GetStream().Length];
						file.GetStream().Read(b, 0, b.Length);
						pi.podIMage = Android.Util.Base64.EncodeToString(b, Android.Util.Base64Flags.Default);


						var jAwb = new JObject();
						jAwb.Add("awbno", pi.awbno);
						jAwb.Add("podIMage", pi.podIMage);

						var oHttpClient = new System.Net.Http.HttpClient();
						var sContentType = "application/json";
						try
						{
							var oTaskPostAsync = await oHttpClient.PostAsync(url + sUrl, new StringContent(jAwb.ToString(), Encoding.UTF8, sContentType));
							// A refused image fails like a lost connection.
							oTaskPostAsync.EnsureSuccessStatusCode();
						}
						catch (HttpRequestException he)
						{
							try
							{
								await PopupNavigation.Instance.PopAsync(true);
							}
							catch (Exception e1)
							{

							}
							await Navigation.PushAsync(new Network(he.Message));
							return;
						}
					}

					// Restores the placeholder image before the page is removed.
					Myimage.Source = ImageSource.FromFile("Camera.png");
					

					await DisplayAlert("POD", "Updated Successfully", "ok");
					await PopupNavigation.Instance.PopAsync(true);
					// Removes this page from the navigation stack directly rather than popping it.
					Navigation.RemovePage(this);

				}
				catch(Exception ex)
				{
					await PopupNavigation.Instance.PopAsync(true);
					await DisplayAlert("Message", ex.Message, "ok");
				}
				
			}
			else
			{
				await DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
			}
		}

		void OnImageSignClick(object sender, EventArgs e)
		{
			Connection = IsBlogReachableAndRunning();
			if (Connection)
			{
				// Passes this page to the signature screen; the push is not awaited.
				Navigation.PushAsync(new DigiSign(this));
			}
			else
			{
				DisplayAlert("Oops !", "Please Check Your Internet Connection", "Retry");
			}
		}

		
	}
}
