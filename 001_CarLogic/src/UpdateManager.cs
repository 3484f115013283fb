/*
 * Drives the config update for a LoginSceneUpdate. The caller chains Create, OnFinished and
 * StartDwonload. StartDownloadRes runs ConfigLoader.Load and forwards its download and unzip
 * progress to the UI. The next Async step, OnDownloadFinished, clears the download cache, shows
 * 100%, then calls the instance callback and the static DownloadFinishedEvent. OnFinished must be
 * called before the finish happens, or only the static event fires.
 */
using CarRaceGlobal;
using Glow11;
using System;
using UnityEngine;

public class UpdateManager
{
	private long totalSize;
	private long localSize;
	/// <summary>
	/// Added to each download report in OnXmlProgressUpdate. In the code here it is only ever set
	/// to 0.
	/// </summary>
	private long finishSize;

	private LoginSceneUpdate ui;
	private Action onFinishedEvent;

	public static UpdateManager Create(LoginSceneUpdate ui)
	{
		return new UpdateManager() { ui = ui };
	}

	public UpdateManager StartDwonload()
	{
		StartDownloadRes();
		return this;
	}

	public UpdateManager StartDwonloadExt()
	{
		totalSize = 0;
		localSize = 0;
		finishSize = 0;
		Async.Start().Then(() =>
		{
			ui.UpdateLableText(UIText.Str("获取资源更新信息..."));
			D.Log(">>>>>> 加载服务器md5文件 <<<<<<");

			StartDownloadResExt();
		});

		return this;
	}

	private void StartDownloadRes()
	{
		DataAmbush.OnEvent(AmbushEvent.DownloadClickConfirm);
		ui.UpdateLableText(UIText.Str("正在加载配置文件"));
		ui.ShowProgressBar();

		ui.UpdateTips();

		float unzipFactor = 1;
		int zipCount = 1;
		var async = Async.Start();
		async.Then((next) =>
		{
			ConfigLoader.Load((downSize) =>
			{
				// Completing the download shows "1 / 1" and calls next, which moves the chain on
				// to OnDownloadFinished.
				ui.UpdateFileSizeLabel(string.Format("{0} / {1}", 1, zipCount));
				next();
			}, OnXmlProgressUpdate, (progress) =>
			{
				ui.UpdateFileSizeLabel(string.Format("{0} / {1}", 0, zipCount));
				OnUnzipProgressUpdate(progress * unzipFactor);
			});
		}).Then( () => 
		{
			OnDownloadFinished();
		});
	}

	private void StartDownloadResExt()
	{
		ui.UpdateLableText(UIText.Str("正在加载配置文件"));
		ui.ShowProgressBar();

		ui.UpdateTips();

		float unzipFactor = 1;
		var async = Async.Start();
		async.Then(() =>
		{
			OnDownloadFinished();
		});
	}

	private void OnDownloadFinished()
	{
		DownloadAssetUtil.ClearCache();

		ui.UpdateLableText(UIText.Str("正在进入游戏..."));
		ui.UpdatePercentLabel(1, 1);

		if (onFinishedEvent != null)
		{
			onFinishedEvent();
		}
		DownloadFinishedEvent();
	}

	private void OnUnzipProgressUpdate(float progress)
	{
		ui.UpdateLableText(Singleton<UIText>.Instance.GetTextValue("正在载入配置信息:(不消耗流量)"));
		ui.ShowProgressBar();
		ui.UpdatePercentLabel(progress, 1);
	}

	private void OnXmlProgressUpdate(int totalsize, int downsize, int totalnum, int downnum)
	{
		ui.ShowProgressBar();
		ui.UpdateLableText(UIText.Str("正在更新游戏配置:"));

		// A total size of zero is shown as complete, which keeps UpdatePercentInfos from dividing
		// by zero.
		if (totalsize == 0)
		{
			ui.UpdatePercentLabel(1, 1);
		}
		else
		{
			ui.UpdatePercentInfos(finishSize + downsize, totalsize);
		}
	}

	/// <summary>
	/// Starts as an empty lambda, so it can be invoked without a null check. Assigning null would
	/// make OnDownloadFinished throw.
	/// </summary>
	public static Action DownloadFinishedEvent = () => { };

	public UpdateManager OnFinished(Action action)
	{
		onFinishedEvent = action;
		return this;
	}
}
