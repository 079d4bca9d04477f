/*
 * Supplies the quick-view list for ShowMotion: level 0 yields one entry per ID from
 * GetSequenceIds, labeled with its category, and level 1 yields the shots of the control's active
 * category. Each entry is built by opening a ViewTableRecord read-only, copying its name and
 * thumbnail into a QuickViewData, and closing it in a finally block. When a record has vanished
 * (KeyNotFound), the cached data is refreshed and the whole pass restarts from an empty list.
 * Level 1 also reads the play status so that the shot being played gets a letterboxed, masked
 * thumbnail and play/go button images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Ribbon
{
    class ShowMotionDataManager : QuickViewDataManager
    {
        /// <summary>
        /// ShowMotion manager whose SMControl supplies, on level 1, the active category name, the
        /// node index and the play mask image.
        /// </summary>
        ShowMotionManager mSMManager;
        public ShowMotionDataManager(ShowMotionManager sm) : base()
        {
            mSMManager = sm;
        }

        /// <summary>
        /// iLevel selects the list: 0 for categories, 1 for shots. Any other level returns an empty
        /// list. Level 1 takes its category from the control, not from iPrevLevelItem.
        /// </summary>
        public override List<QuickViewData> GetListBoxData(int iLevel, int iPrevLevelItem)
        {
            List<QuickViewData> AryData = new List<QuickViewData>();

            // Level 0 retrieves all the categories
            if (iLevel == 0)
            {
                List<string> lstCat = new List<string>();
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                // The loop repeats only when a KeyNotFound error triggered a cache refresh. A pass
                // with no such error ends it.
                bool bRestart = true;
                while (bRestart)
                {
                    // AryData is cleared before each pass, so entries added before the break
                    // do not appear again.
                    bRestart = false;
                    AryData.Clear();
                    lstCat.Clear();
                    // i numbers entries by position. It advances only for records that opened and
                    // had a category name, so indexes stay contiguous.
                    int i = 0;
                    foreach (ObjectId id in Internal.SMManager.GetSequenceIds())
                    {
                        ViewTableRecord vtr = null;
                        // bOpen becomes true only after Open succeeds, so the finally block closes
                        // just the records that were actually opened.
                        bool bOpen = false;
                        try
                        {
                            vtr = (ViewTableRecord)id.Open(OpenMode.ForRead);
                            bOpen = true;
                            lstCat.Add(vtr.CategoryName);
                            QuickViewData qv = new QuickViewData(iLevel, i++);
                            // An empty category name is shown with a localized "none" label
                            // instead of a blank caption.
                            if (vtr.CategoryName.Length == 0)
                            {
                                qv.ImageName = ResxResource.GetString("QV_ShowMotion_Cat_None");
                            }
                            else
                            {
                                qv.ImageName = vtr.CategoryName;
                            }
                            qv.HasChild = true;
                            // The entry is added before its image is set. If the converted image
                            // is null, Freeze throws a NullReferenceException, which is swallowed,
                            // so the entry stays in the list without play/go button images.
                            AryData.Add(qv);
                            
                            Bitmap bm = vtr.Thumbnail;
                            qv.Image = QuickViewManagerUtility.CreateBitmapSourceFromBitmap(bm);
                            // Freezing makes the WPF image read-only, so it can be shared across
                            // threads.
                            qv.Image.Freeze();

                            qv.IsImageNameEditable = true;

                            // Play and go button icons are loaded from pack URIs relative to the
                            // AcWindows assembly resources.
                            System.Windows.Media.Imaging.BitmapImage bmSMPlay = new System.Windows.Media.Imaging.BitmapImage();
                            bmSMPlay.BeginInit();
                            bmSMPlay.UriSource = new System.Uri("/AcWindows;component/Resources/Images/SMPlay.ico", System.UriKind.Relative);
                            bmSMPlay.EndInit();
                            qv.LeftButtonImage = bmSMPlay;

                            System.Windows.Media.Imaging.BitmapImage bmSMGo = new System.Windows.Media.Imaging.BitmapImage();
                            bmSMGo.BeginInit();
                            bmSMGo.UriSource = new System.Uri("/AcWindows;component/Resources/Images/SMGo.ico", System.UriKind.Relative);
                            bmSMGo.EndInit();
                            qv.RightButtonImage = bmSMGo;
                        }
                        catch (Runtime.Exception Ex)
                        {
                            // sequence ID not found anymore
                            if (Ex.ErrorStatus == Runtime.ErrorStatus.KeyNotFound)
                            {
                                // Refresh the cached IDs and leave the foreach. bRestart makes the
                                // while loop rebuild the list from scratch. Any other Runtime
                                // exception just skips this record.
                                Internal.SMManager.UpdateCachedData();
                                bRestart = true;
                                break;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }
                        finally
                        {
                            if (bOpen)
                            {
                                vtr.Close();
                            }
                        }
                    }
                }
            }
            else if (iLevel == 1)
            {
                string sName, sPlayType;
                Internal.SMManager.PlayMode mPlayMode;
                Internal.SMManager.PlayAction CurAction;
                bool bReverse;
                // Only sName and CurAction are used below, to recognise the shot that is currently
                // playing.
                Internal.SMManager.GetPlayStatus(out sName, out sPlayType, out mPlayMode, out CurAction, out bReverse);

                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                ShowMotionViewsControl ctrl = ((ShowMotionViewsControl)mSMManager.SMControl);
                Array AryIds = Internal.SMManager.GetShotIds(ctrl.ActiveCategoryName);

                // If the active category has no shots, fall back to the category of the first
                // sequence, make it active and reset the node index to 0. If opening that record
                // fails, AryIds stays empty and so does the returned list.
                if (AryIds.Length == 0)
                {
                    ctrl.NodeIndexArray = 0;
                    AryIds = Internal.SMManager.GetSequenceIds();
                    if (AryIds.Length != 0)
                    {
                        ObjectId id = (ObjectId)AryIds.GetValue(0);
                        ViewTableRecord vtr = null;
                        bool bOpen = false;
                        try
                        {
                            vtr = (ViewTableRecord)id.Open(OpenMode.ForRead);
                            bOpen = true;
                            AryIds = Internal.SMManager.GetShotIds(vtr.CategoryName);
                            ctrl.ActiveCategoryName = vtr.CategoryName;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (bOpen)
                            {
                                vtr.Close();
                            }
                        }
                    }
                }

                bool bRestart = true;
                while (bRestart)
                {
                    bRestart = false;
                    AryData.Clear();
                    int i = 0;
                    // Same restart scheme as level 0: a KeyNotFound error refreshes the cache and
                    // re-queries the shot IDs before the next pass.
                    foreach (ObjectId id in AryIds)
                    {
                        ViewTableRecord vtr = null;
                        bool bOpen = false;
                        try
                        {
                            vtr = (ViewTableRecord)id.Open(OpenMode.ForRead);
                            bOpen = true;
                            QuickViewData qv = new QuickViewData(iLevel, i++);
                            qv.ImageName = vtr.Name;
                            qv.HasChild = false;
                            qv.IsImageNameEditable = true;
                            AryData.Add(qv);

                            // The shot whose name matches the playing one, unless playback is
                            // paused, gets a composed image with the play mask.
                            if ((sName == qv.ImageName) &&
                                (CurAction != Internal.SMManager.PlayAction.Pause))
                            {
                                const int nImgWidth = 256;
                                const int nImgHeight = 256;

                                Bitmap bm = new Bitmap(nImgWidth, nImgHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bm);
                                Bitmap tbm = vtr.Thumbnail;

                                int right = 0, top = 0;
                                int width = 0, height = 0;
                                // Letterbox fit into the 256x256 canvas, keeping the aspect ratio.
                                // For example, a 400x200 thumbnail has ratio 2 > 1, so width=256,
                                // height=256*200/400=128 and top=(256-128)/2=64. A 100x200
                                // thumbnail has ratio 0.5, so height=256, width=128 and right, the
                                // x offset, is (256-128)/2=64.
                                double dOrigRatio = (double)tbm.Width / (double)tbm.Height;
                                double dNewRatio = (double)nImgWidth / (double)nImgHeight;
                                if (dOrigRatio > dNewRatio)
                                {
                                    width = nImgWidth;
                                    height = (int)((double)width * tbm.Height / tbm.Width);
                                    top = (nImgHeight - height) / 2;
                                }
                                else
                                {
                                    height = nImgHeight;
                                    width = (int)(height * dOrigRatio);
                                    right = (nImgWidth - width) / 2;
                                }

                                g.DrawImage(tbm, right, top, width, height);

                                // The bitmap is converted once before the mask is drawn and again
                                // after it. The second, masked conversion is the one kept.
                                qv.Image = QuickViewManagerUtility.CreateBitmapSourceFromBitmap(bm);
                                // The mask is stretched over the whole canvas, on top of the
                                // letterboxed thumbnail.
                                g.DrawImage(ctrl.GetPlayMaskImage(), 0, 0, nImgWidth, nImgHeight);
                                qv.Image = QuickViewManagerUtility.CreateBitmapSourceFromBitmap(bm);

                                System.Windows.Media.Imaging.BitmapImage bmSMPlay = new System.Windows.Media.Imaging.BitmapImage();
                                bmSMPlay.BeginInit();
                                bmSMPlay.UriSource = new System.Uri("/AcWindows;component/Resources/Images/SMPlay.ico", System.UriKind.Relative);
                                bmSMPlay.EndInit();
                                qv.LeftButtonImage = bmSMPlay;

                                System.Windows.Media.Imaging.BitmapImage bmSMGo = new System.Windows.Media.Imaging.BitmapImage();
                                bmSMGo.BeginInit();
                                bmSMGo.UriSource = new System.Uri("/AcWindows;component/Resources/Images/SMGo.ico", System.UriKind.Relative);
                                bmSMGo.EndInit();
                                qv.RightButtonImage = bmSMGo;
                            }
                            else
                            {
                                // Shots that are not playing, or are paused, show their stored
                                // thumbnail unchanged, without button images.
                                Bitmap bm = vtr.Thumbnail;
                                qv.Image = QuickViewManagerUtility.CreateBitmapSourceFromBitmap(bm);                                
                            }
                           
                            // A null converted image throws here, and the catch below swallows it,
                            // leaving the entry without an image.
                            qv.Image.Freeze();
                        }
                        catch (Runtime.Exception Ex)
                        {
                            // sequence ID not found anymore
                            if (Ex.ErrorStatus == Runtime.ErrorStatus.KeyNotFound)
                            {
                                Internal.SMManager.UpdateCachedData();
                                // Re-query after the refresh so that the restarted pass iterates
                                // the current shot IDs of the active category, which may be the
                                // fallback category set above.
                                AryIds = Internal.SMManager.GetShotIds(ctrl.ActiveCategoryName);
                                bRestart = true;
                                break;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }
                        finally
                        {
                            if (bOpen)
                            {
                                vtr.Close();
                            }
                        }
                    }
                }
            }
            // The list is empty for levels other than 0 and 1, or when no record could be opened.
            return AryData;
        }
    }
}
