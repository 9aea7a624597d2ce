/*
 * Saves base64 pictures as PNG files in per-kind, per-Id folders beside the database, and deletes
 * those folders. Both public methods find the folder through Folder, so a model's flags and Id
 * must match between saving and deleting.
 */
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace IxsaVo.Common
{
    /// <summary>
    /// Image store of the legacy "ForMobile" save paths: a picture is written under
    /// Images/{kind}/{Id}/ beside the database, and its name and file URLs are returned.
    /// </summary>
    public static class ImageApi
    {
        private static string Folder(ImageModel model)
        {
            // The flags are tested in this order and the first true one wins; a model with none
            // set goes to Other.
            string kind = model.IsInspectionItemImage ? "InspectionItems"
                : model.IsCorrectiveActionImage ? "CorrectiveActions"
                : model.IsCloseCorrectiveActionImage ? "CloseCorrectiveActions"
                : model.IsClientChecklistImage ? "ClientChecklists"
                : "Other";
            // A null Id maps to a folder named 0, shared by all such models.
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(CommonMethods.DbPath)), "Images", kind, model.Id ?? "0");
        }

        public static ImageModel SaveImage(ImageModel model)
        {
            try
            {
                // Any extension is replaced: photo.jpg is saved as photo.png; a blank name gets a
                // 32-character GUID.
                string name = string.IsNullOrWhiteSpace(model.ImageName) ? Guid.NewGuid().ToString("N") : Path.GetFileNameWithoutExtension(model.ImageName);
                string path = Path.Combine(Folder(model), name + ".png");
                CommonMethods.SaveBytesToLocalFile(path, Convert.FromBase64String(model.ImageBase64 ?? ""));
                model.ImageName = Path.GetFileName(path);
                model.ImageUrl = new Uri(path).AbsoluteUri;
                model.ThumbnailURL = model.ImageUrl;
            }
            catch (Exception ex)
            {
                model.ErrorMessage = ex.Message;
                CommonMethods.LogError(ex.Message, "ImageApi.SaveImage", false);
            }
            return model;
        }

        public static void DeleteImagesWithFolder(List<ImageModel> models)
        {
            foreach (var model in models)
            {
                string folder = Folder(model);
                // Removes the whole folder, every picture saved under that kind and Id included.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
