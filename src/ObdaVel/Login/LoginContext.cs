/*
 * Sets up the dependency bindings of the login scene's StrangeIoC context. mapBindings binds
 * interfaces to singleton implementations, pairs views with their mediators, and binds events to
 * commands for login, the backup-domain lookup, native resource checking, downloads, update tips
 * and pop-ups. Commands and mediators created later get their models and services injected from
 * these bindings. LoginRoot builds this context with manual launch, and launching it fires
 * ContextEvent.START, which runs StartLoginCommand.
 */
using UnityEngine;
using ObdaVel.Main;
using ObdaVel.Main.Download;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.api;

namespace ObdaVel.Login
{
    public class LoginContext : MVCSContext
    {
        public LoginContext(MonoBehaviour view) : base(view)
        {
        }
        /// <summary>
        /// LoginRoot uses this overload with MANUAL_LAUNCH. The bindings are mapped while the
        /// context is constructed, but ContextEvent.START is dispatched only when Launch is called.
        /// </summary>
        public LoginContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
        {
        }

        /// <summary>
        /// The context calls this during construction. Every binding therefore exists before START
        /// fires, and commands triggered by START can inject any type bound here.
        /// </summary>
        protected override void mapBindings()
        {
            mediationBinder.Bind<BundlesLoadConfigView>().To<BundlesLoadConfigMediator>();

            //------------------------Model-Begin-----------------
            //客户端向服务器请求登录服务
            injectionBinder.Bind<ILoginHttpService>().To<LoginHttpService>().ToSingleton();
            // Because of ToSingleton, every command and mediator in this context that injects
            // ILoginModel receives the same LoginModel. Login state such as ForbiddenCode is
            // passed between commands this way.
            injectionBinder.Bind<ILoginModel>().To<LoginModel>().ToSingleton();

            // This command type is bound as an injectable singleton, not to an event.
            // StartLoginCommand injects it and calls its Init directly.
            injectionBinder.Bind<IRequestLoginCommand>().To<RequestLoginCommand>().ToSingleton();
            //------------------------Model-End-------------------

            //------------------------层-Begin-----------------
            mediationBinder.Bind<LoginPanelView>().To<LoginPanelMeditor>();
            //------------------------层-End-----------------


            commandBinder.Bind(LoginEvent.CMD_SHOW_STOP_SERVICE_VIEW).To<ShowStopServiceCommand>();

            //灾备域名获取
            injectionBinder.Bind<ILoginDnsDoaminService>().To<LoginDnsDoaminService>().ToSingleton();
            // This is a singleton, so the values LoginDnsDoaminService writes from the
            // backup-domain response are the same values ShowDistaterRecoveryViewCommand reads
            // when CMD_SHOW_DISASTER_RECOVERY_VIEW fires.
            injectionBinder.Bind<ILoginDiasterRecoveryModel>().To<LoginDiasterRecoveryModel>().ToSingleton();
            commandBinder.Bind(LoginDnsDomainEvent.CMD_SHOW_DISASTER_RECOVERY_VIEW).To<ShowDistaterRecoveryViewCommand>();

            //更新相关
            commandBinder.Bind(MainEvent.CMD_NATIVE_RES_CHECK).To<NativeResCheckCommand>();
            injectionBinder.Bind<INativeResCheckModel>().To<NativeResCheckModel>().ToSingleton();
            injectionBinder.Bind<IDownloadModel>().To<DownloadModel>().ToSingleton();
            injectionBinder.Bind<IDownloadService>().To<DownloadService>().ToSingleton();
            commandBinder.Bind(DownloadEvent.CMD_DOWNLOAD).To<DownloadCommand>();

            mediationBinder.Bind<DownloadView>().To<DownloadMediator>();
            commandBinder.Bind(DownloadEvent.CMD_SHOW_DOWNLOADVIEW).To<ShowDownloadViewCommand>();

            mediationBinder.Bind<GoogleUpdateView>().To<GoogleUpdateMediator>();
            commandBinder.Bind(DownloadEvent.CMD_SHOW_GOOGLEUPDATEVIEW).To<ShowGoogleUpdateViewCommand>();

            injectionBinder.Bind<IUpdateTipsModel>().To<UpdateTipsModel>().ToSingleton();
            mediationBinder.Bind<UpdateTipsView>().To<UpdateTipsMediator>();
            commandBinder.Bind(DownloadEvent.CMD_SHOW_UPDATETIPSVIEW).To<ShowUpdateTipsViewCommand>();

            injectionBinder.Bind<IUnZipModel>().To<UnZipModel>().ToSingleton();
            injectionBinder.Bind<IServiceVersionModel>().To<ServiceVersionModel>().ToSingleton();
            //更新相关

            mediationBinder.Bind<CommonPopView>().To<CommonPopMeditor>();

            commandBinder.Bind(LoginEvent.EVENT_LOGIN_SUCCESS).To<LoginSuccessCommand>();

            // Once() removes this binding after it first fires, so StartLoginCommand runs a single
            // time per context.
            commandBinder.Bind(ContextEvent.START).To<StartLoginCommand>().Once();
        }
    }
}
