using System;
using System.Collections.Generic;
using HorizontalList;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Logistics.Model;
using System.Net.Http;
using System.IO;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Logistics
{
    public partial class CashBooking : ContentPage
    {
        /// <summary>
        /// Adds one or more invoice images, either from the camera or the gallery, appending each
        /// to count and lstInvFile and refreshing lstInvoice. Any exception is shown to the user as
        /// an alert rather than crashing the page.
        /// </summary>
        private async void InvoiceImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                string action = await DisplayActionSheet("Add Invoice", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {

                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    // Permission request results are not checked; if the user refuses, the capture
                    // call that follows is expected to throw and be reported by the catch block.
                    var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    if (camera != PermissionStatus.Granted)
                    {
                        var cameraResult = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    }
                    if (storage != PermissionStatus.Granted)
                    {
                        var cameraResult = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    }

                    Boolean addmore = true;
                    do
                    {
                        await CrossMedia.Current.Initialize();
                        MediaFile file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });

                        if (file != null)
                        {
                            FileStream fs = (FileStream)file.GetStream();

                            // The whole file is read into a buffer sized from the stream length.
                            // PhotoSize.Small keeps this buffer and the base64 string, which is
                            // about four thirds the size, modest.
                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);
                            // count holds the base64 images in capture order while lstInvFile
                            // holds the matching display items, so an image's position in count
                            // equals its ImageID when both start empty and grow together. Anything
                            // that removes from one list must remove from the other.
                            count.Add(strb);


                            Invoice inv = new Invoice();
                            inv.ImageID = imgID.ToString();
                            // The image source reopens the media file on each load instead of
                            // reusing the stream read above, because that stream was closed after
                            // its bytes were copied. The file must therefore stay on disk while
                            // the invoice is shown.
                            inv.invoiceImg = ImageSource.FromStream(() => { return file.GetStream(); });


                            lstInvFile.Add(inv);
                            imgID++;
                        }
                        else
                        {
                            // A null file means the camera was dismissed without a photo, so the
                            // loop ends at once and the list is rebound with whatever was already
                            // captured.
                            break;
                        }

                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        // Only an explicit "No" stops the loop; "Yes", "Cancel" or dismissing the
                        // sheet all lead to another capture.
                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    // Assigning a fresh empty list first forces the horizontal list to rebind;
                    // setting ItemsSource to the same list instance it already holds may not
                    // refresh the view, so newly added invoices would not appear.
                    lstInvoice.ItemsSource = new List<Invoice>();
                    lstInvoice.ItemsSource = lstInvFile;
                }
                else if (action == "Choose Existing")
                {
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    Boolean addmore = true;

                    do
                    {
                        await CrossMedia.Current.Initialize();
                        MediaFile file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });


                        if (file != null)
                        {
                            FileStream fs = (FileStream)file.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);

                            count.Add(strb);



                            Invoice inv = new Invoice();
                            inv.ImageID = imgID.ToString();
                            inv.invoiceImg = ImageSource.FromStream(() => { return file.GetStream(); });

                            lstInvFile.Add(inv);
                            imgID++;
                        }
                        else
                        {
                            break;
                        }

                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    lstInvoice.ItemsSource = new List<Invoice>();
                    lstInvoice.ItemsSource = lstInvFile;
                }
                else if (action == "Cancel")
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Message", ex.Message, "ok");
            }
        }

        /// <summary>
        /// Adds identity document images the same way as invoices, filling countKYC and lstFile and
        /// refreshing lstKYCList.
        /// </summary>
        private async void KYCImage_Tapped(object sender, EventArgs e)
        {
            try
            {
                string action = await DisplayActionSheet("Add KYC", "Cancel", null, "Take Photo", "Choose Existing");
                if (action == "Take Photo")
                {
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    if (camera != PermissionStatus.Granted)
                    {
                        var cameraResult = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Camera);
                    }
                    if (storage != PermissionStatus.Granted)
                    {
                        var cameraResult = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    }

                    Boolean addmore = true;
                    do
                    {

                        await CrossMedia.Current.Initialize();
                        MediaFile file1 = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });

                        // When the camera is dismissed, no image is added but the user is still
                        // asked whether to add more, so the loop only ends on "No".
                        if (file1 != null)
                        {
                            FileStream fs = (FileStream)file1.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);

                            countKYC.Add(strb);


                            KYC kyc = new KYC();
                            kyc.ImageID = imgKYCID.ToString();
                            kyc.imagesrc = ImageSource.FromStream(() => { return file1.GetStream(); });

                            lstFile.Add(kyc);
                            imgKYCID++;
                        }
                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    // As with the invoice list, clearing ItemsSource first forces the list to
                    // redraw the same list instance.
                    lstKYCList.ItemsSource = new List<KYC>();
                    lstKYCList.ItemsSource = lstFile;
                }

                else if (action == "Choose Existing")
                {

                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsTakePhotoSupported && !CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("Message", "Photo Capture And Pick Not Support", "ok");
                        return;
                    }

                    Boolean addmore = true;

                    do
                    {
                        await CrossMedia.Current.Initialize();
                        MediaFile file1 = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                        {
                            PhotoSize = PhotoSize.Small
                        });


                        if (file1 != null)
                        {
                            FileStream fs = (FileStream)file1.GetStream();

                            byte[] bytes = new byte[fs.Length];
                            fs.Read(bytes, 0, (int)fs.Length);
                            fs.Close();

                            String strb = Convert.ToBase64String(bytes);

                            countKYC.Add(strb);



                            KYC kyc = new KYC();
                            kyc.ImageID = imgKYCID.ToString();
                            kyc.imagesrc = ImageSource.FromStream(() => { return file1.GetStream(); });

                            lstFile.Add(kyc);
                            imgKYCID++;
                        }

                        var more = await DisplayActionSheet("Do you want to add more ?", "Cancel", null, "Yes", "No");

                        if (more == "No")
                        {
                            addmore = false;
                        }

                    } while (addmore);

                    lstKYCList.ItemsSource = new List<KYC>();
                    lstKYCList.ItemsSource = lstFile;
                }

                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Message", ex.Message, "ok");
            }
        }

        private async void InvoiceImageClick_Tapped(object sender, EventArgs e)
        {
            // Anything other than "Yes" leaves the collected images unchanged.
            var action = await DisplayActionSheet("Do you want to reset document ?", "Cancel", null, "Yes", "No");
            if (action == "Yes")
            {
                // New lists replace the old ones rather than clearing them, so the view's
                // ItemsSource is pointed at a new empty list as well. ImageID numbering carries on
                // from imgID and is not reset to zero.
                count = new List<String>();
                lstInvFile = new List<Invoice>();
                lstInvoice.ItemsSource = new List<Invoice>();
            }
        }

        private async void KYCImageClick_Tapped(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("Do you want to reset document ?", "Cancel", null, "Yes", "No");
            if (action == "Yes")
            {
                // countKYC and lstFile are replaced together so that they stay the same length;
                // imgKYCID keeps counting from its last value.
                countKYC = new List<String>();
                lstFile = new List<KYC>();
                lstKYCList.ItemsSource = new List<KYC>();
            }
        }

        /// <summary>
        /// Asks the server whether the waybill number is already used. An empty reply, once quotes
        /// are stripped, means no duplicate, and any other reply is shown as the warning text.
        /// </summary>
        private async void EtrAwbNo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // The number is appended to the query unencoded, so characters such as '&' or
                // spaces change the request. An empty field is still sent to the server.
                var response = await client.GetStringAsync(url + "checkDuplicate?AwbNo=" + etrAwbNo.Text);
                // The reply is treated as a JSON string, so the surrounding quotes are removed
                // before it is compared with empty.
                var result = response.Replace("\"", string.Empty);
                if(result == "")
                {
                 
                }
                else
                {
                    await DisplayAlert("Oops !", result, "ok");
                    // Focus is moved back to the field so the user corrects the number. Leaving
                    // the field again repeats the check.
                    etrAwbNo.Focus();
                    return;
                }

            }
            catch (Exception)
            {
            }
        }

    }

}
